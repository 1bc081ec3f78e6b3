/*
 * Settings popup. Awake wires every button, mirrors SoundManager's music and effect flags and
 * LocalPushManager's permission into the toggles, and sets up the Facebook section; Start fills in
 * the version, user id and name. The toggles write straight back to those singletons. Connecting
 * Facebook runs a chain: a network check, a login with read permissions, DataSyncManager linking
 * the account, and finally UpdateDataComplete, which refreshes the labels and reloads the lobby
 * scene before hiding the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
	public class PopupSetting : AbstractPopup
	{
		//---------------------------
		public GameObject slidePanel;
		public GameObject goFacebook;
		public Button btnChangeName;
		public Text tfName;
		public Button btnRateUs;
		public Button btnNotification;
		public Text tfOnOff;
		public GameObject goOff;
		public Button btnCredit;
		public Button btnClose;
		public Button btnBgm;
		public Button btnSfx;
		public Text tfVersion;
		public Text tfUserID;
		public GameObject goRenamePopup;
		public Image profileImg;
		public GameObject goDummy;

		/// <summary>
		/// Each sound button keeps its on image at child 0 and its off image at child 1, and only
		/// one of them is shown at a time.
		/// </summary>
		private GameObject _imgBGMOn;
		private GameObject _imgBGMOff;
		private GameObject _imgSFXOn;
		private GameObject _imgSFXOff;
		private Button _btnFBDisconnect;
		private Button _btnFBConnect;
		private bool _isFBLogin;
		/// <summary>
		/// The true start value is replaced in Awake by LocalPushManager.hasPermission.
		/// </summary>
		private bool _isNotificationOn = true;
		//---------------------------------
		void Awake()
		{
			btnChangeName.onClick.AddListener(OnBtnChangeName);
			btnNotification.onClick.AddListener(OnBtnNotification);
			btnCredit.onClick.AddListener(OnBtnCredit);
			btnClose.onClick.AddListener(OnBtnClose);
			btnBgm.onClick.AddListener(OnBtnBGM);
			btnSfx.onClick.AddListener(OnBtnSFX);
			btnRateUs.onClick.AddListener(OnBtnRateUs);

			_imgBGMOn = btnBgm.gameObject.transform.GetChild(0).gameObject;
			_imgBGMOff = btnBgm.gameObject.transform.GetChild(1).gameObject;
			_imgSFXOn = btnSfx.gameObject.transform.GetChild(0).gameObject;
			_imgSFXOff = btnSfx.gameObject.transform.GetChild(1).gameObject;

			slidePanel.transform.localScale = 1.2f*Utils.v3One;

			// Must follow the four child lookups above, which it reads.
			SetCurrentStatus();
			SetFacebookStatus();
		}

		void Start()
		{
			tfVersion.text = "1.3.23";
			tfUserID.text = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.ca_uid.ToString();
			tfName.text = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name;
		}

		//----------------------------------

		private void OnBtnChangeName()
		{
			goRenamePopup.SetActive(true);
			// Each opening of the rename board hands it OnSaveName as its callback.
			goRenamePopup.GetComponent<BoardUserName>().SetAction(OnSaveName);
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
		}

		private void OnSaveName()
		{
			goRenamePopup.SetActive(false);
			// The new name is read back from DataManager, not from the board.
			tfName.text = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name;
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			// The visit reminder is rescheduled after a rename only while notifications are on.
			if(_isNotificationOn)
				Singleton<LocalPushManager>.Instance.SetVisitRemindPush();

		}

		private void OnBtnNotification()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			_isNotificationOn = !_isNotificationOn;

			// The permission is written to LocalPushManager before scheduling; turning
			// notifications on sets both the life-full and visit reminders, and turning them off
			// cancels every pending local push.
			Singleton<LocalPushManager>.Instance.hasPermission = _isNotificationOn;
			tfOnOff.text = _isNotificationOn ? "On" : "Off";
			goOff.SetActive(!_isNotificationOn);

			if(_isNotificationOn)
			{
				Singleton<LocalPushManager>.Instance.SetLifeFullLocalPush();
				Singleton<LocalPushManager>.Instance.SetVisitRemindPush();
			}
			else
			{
				Singleton<LocalPushManager>.Instance.CancelAllLocalPushNotification();
			}
		}

		private void OnBtnCredit()
		{
			
		}

		private void OnBtnRateUs()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			Application.OpenURL("market://details?id=" + AppBuilderInfo.bundleIdentifierList[0]);
		}
		//-----------------------------------
		private void OnBtnClose()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			Hide();
		}

		//------------------------------
		private void OnBtnBGM()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			// Only turning music on plays a track here, the lobby default; no call here stops
			// music when it is turned off.
			SingletonForGameObject<SoundManager>.Instance.isBGMOn = !SingletonForGameObject<SoundManager>.Instance.isBGMOn;
			
			_imgBGMOn.SetActive(SingletonForGameObject<SoundManager>.Instance.isBGMOn);
			_imgBGMOff.SetActive(!SingletonForGameObject<SoundManager>.Instance.isBGMOn);

			if(SingletonForGameObject<SoundManager>.Instance.isBGMOn)
			{
				SingletonForGameObject<SoundManager>.Instance.bgm.Play(E_BGM.st_bgm_lobby_default);
			}
		}

		private void OnBtnSFX()
		{
			// The tap sound plays before the flag flips, so it plays under the old setting.
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			SingletonForGameObject<SoundManager>.Instance.isSFXOn = !SingletonForGameObject<SoundManager>.Instance.isSFXOn;

			_imgSFXOn.SetActive(SingletonForGameObject<SoundManager>.Instance.isSFXOn);
			_imgSFXOff.SetActive(!SingletonForGameObject<SoundManager>.Instance.isSFXOn);
		}


		//------------------------
		private void SetCurrentStatus()
		{
			_imgBGMOn.SetActive(SingletonForGameObject<SoundManager>.Instance.isBGMOn);
			_imgBGMOff.SetActive(!SingletonForGameObject<SoundManager>.Instance.isBGMOn);

			_imgSFXOn.SetActive(SingletonForGameObject<SoundManager>.Instance.isSFXOn);
			_imgSFXOff.SetActive(!SingletonForGameObject<SoundManager>.Instance.isSFXOn);

			_isNotificationOn = Singleton<LocalPushManager>.Instance.hasPermission;
			tfOnOff.text = _isNotificationOn ? "On" : "Off";
			goOff.SetActive(!_isNotificationOn);
		}

		//=============================
		private void SetFacebookStatus()
		{
			// Child 0 is shown while logged in and its click runs OnFBDisconnect; child 1 is shown
			// while logged out and runs OnFBConnect.
			_btnFBConnect = goFacebook.transform.GetChild(0).gameObject.GetComponent<Button>();
			_btnFBDisconnect = goFacebook.transform.GetChild(1).gameObject.GetComponent<Button>();
			_btnFBConnect.onClick.AddListener(OnFBDisconnect);
			_btnFBDisconnect.onClick.AddListener(OnFBConnect);

			_isFBLogin = FB.IsLoggedIn;
			_btnFBConnect.gameObject.SetActive(_isFBLogin);
			_btnFBDisconnect.gameObject.SetActive(!_isFBLogin);
			// The placeholder stays until GetFBPicture succeeds, and the picture is requested only
			// when the SDK is initialised and logged in.
			profileImg.gameObject.SetActive(false);
			goDummy.SetActive(true);

			if(FB.IsInitialized && FB.IsLoggedIn)
				StartCoroutine(GetFBPicture(Facebook.Unity.AccessToken.CurrentAccessToken.UserId));
		}

		public IEnumerator GetFBPicture(string facebookId)
		{
			// Asks the Facebook Graph API for a 110 by 110 square picture of the given user id.
			WWW www = new WWW("http://graph.facebook.com/" + facebookId
				+ "/picture?width=110&height=110&type=square&redirect=true");
			// Yielding a WWW waits for the request, so isDone is true afterwards even when it
			// failed; the error tells.
			yield return www;
			
			if(string.IsNullOrEmpty(www.error))
			{
				var profile = www.texture;
				
				profileImg.gameObject.SetActive(true);
				goDummy.SetActive(false);

				// The sprite covers 110 by 110 pixels from the texture's corner, matching the
				// requested size; on error the placeholder stays.
				profileImg.sprite = Sprite.Create (profile, new Rect (0, 0, 110, 110), new Vector2 (1.0f, 1.0f));
			}
			www.Dispose();
		}

		//---------------------
		private void OnFBDisconnect()
		{
			// LogOut is called only while logged in, but the buttons and picture reset either way.
			if(FB.IsLoggedIn)
				FB.LogOut();
			
			_btnFBConnect.gameObject.SetActive(false);
			_btnFBDisconnect.gameObject.SetActive(true);
			profileImg.gameObject.SetActive(false);
			goDummy.SetActive(true);
			
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
		}

		private void OnFBConnect()
		{
			// Login is tried only when the status is NetVerified; otherwise the disconnected popup
			// shows, and the tap sound plays in both cases.
			if(SingletonForGameObject<IRVManager>.Instance.currentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
			{
				List<string> readPermissions = new List<string>()
				{
					"public_profile",
					"email",
				};
				
				FB.LogInWithReadPermissions(readPermissions, FBAuthCallback);
			}
			else
			{
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
			}

			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
		}
		
		private void FBAuthCallback(ILoginResult result_)
		{
			// Checks FB.IsLoggedIn rather than result_, so a cancelled or failed login changes
			// nothing.
			if(FB.IsLoggedIn)
			{
				Facebook.Unity.AccessToken aToken = Facebook.Unity.AccessToken.CurrentAccessToken;

				SingletonForGameObject<DataSyncManager>.Instance.OnFacebookAccountConnected(aToken.UserId, UpdateDataComplete);
			}
		}
		
		private void UpdateDataComplete(bool hasUpdated)
		{
			_btnFBConnect.gameObject.SetActive(true);
			_btnFBDisconnect.gameObject.SetActive(false);

			tfUserID.text = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.ca_uid.ToString();
			tfName.text = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name;
			//-----------------------------------

			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			// After the labels refresh, the lobby UI is cleared and the lobby scene is loaded
			// again with the EPI_UPGRADE state, and then the popup hides.
			SingletonForGameObject<LobbyUIManager>.Instance.OnGameClear();

			SceneParamData param = new SceneParamData();
			param.state =SceneParamData.State.EPI_UPGRADE;

			SingletonForGameObject<SceneTransitionManager>.Instance.
				ChangeScene(SceneType.E_LOBBY, param, true);
			Hide();
		}
	}
}
