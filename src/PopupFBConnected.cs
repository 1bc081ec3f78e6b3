/*
 * Shows a confirmation panel that slides in from the right edge and then scales up a check mark
 * once the slide ends; both buttons only hide the popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class PopupFBConnected : AbstractPopup
    {
        [SerializeField] public GameObject panel;
        [SerializeField] public Button btnOkay;
        [SerializeField] public Button btnClose;

        [SerializeField] public Text tfTitle;
        [SerializeField] public Text tfDescription;

        [SerializeField] public GameObject goCheck;

        #region initialize.

        public void Start()
        {
            btnOkay.onClick.AddListener(OnBtnOkay);
            btnClose.onClick.AddListener(OnBtnClose);

            // Placed one screen width to the right, so moving to x = 0 over 0.6 seconds slides the
            // panel in.
            panel.gameObject.transform.localPosition = new Vector3(Screen.width, panel.gameObject.transform.localPosition.y, 0);
            panel.gameObject.transform.DOLocalMoveX(0, 0.6f).SetEase(Ease.OutBack).OnComplete(OnOpenComplete);
        }

        #endregion

        #region Events

        /// <summary>
        /// Runs as the slide's completion callback, so the check mark grows to full scale only
        /// after the panel is in place.
        /// </summary>
        private void OnOpenComplete()
        {
            goCheck.transform.DOScale(1.0f, 0.6f).SetEase(Ease.OutBack);
        }

        private void OnBtnOkay()
        {
            this.Hide();
        }

        private void OnBtnClose()
        {
            this.Hide();
        }

        #endregion
    }
}
