/*
 * Name-change panel: each time it is enabled it shows the stored user name as a placeholder and
 * focuses an empty input. Save writes a new, different name to local user data and, unless running
 * locally, to the server. Both buttons then run the close action given to SetAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DorteRia
{
    public class BoardUserName : MonoBehaviour
    {
        public InputField tfNameInput;
        public Text placeHolder;
        public Button btnSave;
        public Button btnClose;

        string _name = string.Empty;
        System.Action _OnClose;

        // Use this for initialization
        void Start ()
        {
            btnSave.onClick.AddListener(OnBtnSave);
            btnClose.onClick.AddListener(OnBtnClose);
        }

        void OnEnable()
        {
            _name = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name;
            placeHolder.text = _name;
            tfNameInput.text = string.Empty;
            tfNameInput.ActivateInputField();
            tfNameInput.Select();
        }

        void OnBtnSave()
        {
            var userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
            _name = tfNameInput.text;
            // An empty or unchanged name skips the update, but the panel still runs its close
            // action.
            if(_name.Equals(string.Empty) == true || _name.Equals(userData.name) == true)
            {
            }
            else
            {
                userData.UpdateUserName(_name);

                if(GameConfig.IS_LOCAL == false)
                {
                    Singleton<NetworkManager>.Instance.NickName(_name);
                }
            }

            if(_OnClose != null)
            {
                _OnClose();
                // The close action runs at most once; SetAction must be called again before it
                // fires on a later close.
                _OnClose = null;
            }
        }

        void OnBtnClose()
        {
            if (_OnClose != null)
            {
                _OnClose();
                _OnClose = null;
            }
        }

        public void SetAction(System.Action OnClose_)
        {
            _OnClose = OnClose_;
        }
    } // end of class BoardUserName
}
