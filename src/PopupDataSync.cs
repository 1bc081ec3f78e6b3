/*
 * Shows server user data beside local user data and reports the player's choice through a
 * callback. Start slides the panel in from the right edge. OnShow fills the four texts from
 * DataSyncManager's userServerData and from the local basic user data. Cancel passes true and Load
 * Game passes false to the callback stored by Set, at most once in total, while the close button
 * slides the panel out to the left and then hides it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

namespace DorteRia
{
    public class PopupDataSync : AbstractPopup
    {
        [SerializeField] public GameObject panel;
        [SerializeField] public Button btnClose;

        [SerializeField] public Button btnCancel;
        [SerializeField] public Button btnLoadGame;

        [SerializeField] public Text tfFoundLevel;
        [SerializeField] public Text tfFoundJewel;
        [SerializeField] public Text tfLocalLevel;
        [SerializeField] public Text tfLocalJewel;

        private BasicUserData _bsUserData;
        private UserGetRes _userServerData;

        private Action<bool> _OnClose;

        public void Start()
        {
            btnClose.onClick.AddListener(OnBtnClose);
            btnCancel.onClick.AddListener(OnBtnCancel);
            btnLoadGame.onClick.AddListener(OnBtnLoadGame);

            // Starting one screen width to the right turns the 0.6 second move to x = 0 into a
            // slide-in.
            panel.gameObject.transform.localPosition = new Vector3(Screen.width, panel.gameObject.transform.localPosition.y, 0);
            panel.gameObject.transform.DOLocalMoveX(0, 0.6f).SetEase(Ease.OutBack).OnComplete(OnOpenComplete);
        }

        protected override void OnShow()
        {
            _bsUserData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
            _userServerData = SingletonForGameObject<DataSyncManager>.Instance.userServerData;

            // The #,### format groups thousands, so 1234567 shows as 1,234,567 where commas are
            // the group separator, and a value of 0 yields an empty string.
            tfFoundLevel.text = string.Format("{0:#,###}", _userServerData.user.level);
            tfFoundJewel.text = string.Format("{0:#,###}", _userServerData.user.jewel);

            // The local side shows basicUserData.gid in the level field and credit in the jewel
            // field.
            tfLocalLevel.text = string.Format("{0:#,###}", _bsUserData.gid);
            tfLocalJewel.text = string.Format("{0:#,###}", _bsUserData.credit);
        }

        #region Events

        private void OnOpenComplete()
        {

        }

        private void OnBtnClose()
        {
            ClosePopup();
        }

        private void OnBtnCancel()
        {
            // The callback is cleared after use, so taps on either button invoke it only once
            // between them.
            if (_OnClose != null)
            {
                _OnClose((bool)true);
                _OnClose = null;
            }
        }

        private void OnBtnLoadGame()
        {
            if (_OnClose != null)
            {
                _OnClose((bool)false);
                _OnClose = null;
            }
        }

        #endregion

        private void ClosePopup()
        {
            // Hide runs only after the slide-out finishes.
            panel.gameObject.transform.DOLocalMoveX(-Screen.width, 0.6f).SetEase(Ease.OutBack).OnComplete(Hide);
        }

        #region Set parameter.

        public void Set(Action<bool> OnClose_)
        {
            _OnClose = OnClose_;
        }

        #endregion
    }
}
