/*
 * Shows a game clear panel that slides in from the right. Claim and close both run OnClickClose,
 * which plays a button sound, calls the Set callback if one is stored, and hides the popup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DorteRia
{
    public class PopupGameClear : AbstractPopup
    {
        [SerializeField] public Button btnClaim;
        [SerializeField] public Button btnClose;

        [SerializeField] public GameObject panel;

        private Action _onClose;

        public void Start()
        {
            btnClaim.onClick.AddListener(OnClickClose);
            btnClose.onClick.AddListener(OnClickClose);

            // Starting one screen width to the right turns the 0.6 second move to x = 0 into a
            // slide-in.
            panel.gameObject.transform.localPosition = new Vector3(Screen.width, panel.gameObject.transform.localPosition.y, 0);
            panel.gameObject.transform.DOLocalMoveX(0, 0.6f).SetEase(Ease.OutBack);
        }

        #region EventMethods
        public void OnClickClose()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.pt_sfx_common_button);
            if (_onClose != null)
            {
                _onClose();
            }
            this.Hide();
            
        }

        #endregion

        #region Set parameter.

        /// <summary>
        /// Stores the callback that OnClickClose invokes before Hide; with none stored, closing
        /// only hides the popup.
        /// </summary>
        public void Set(Action onClose_)
        {
            _onClose = onClose_;
        }

        #endregion
    }
}
