using System.Collections;
using UnityEngine;
using Facebook.Unity;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
	/// <summary>
	/// The game's start, on the first scene: tables, data, the SDKs, then verify, config and user
	/// get with the server, and the lobby. A start without the server offers local mode through
	/// PopupNetworkDisconnected.
	/// </summary>
	public class Loader : SingletonForGameObject<Loader>
	{
		/// <summary>
		/// NetworkManager's code for a request that got no answer.
		/// </summary>
		private const int NO_ANSWER_ERROR = -1;

		void Start()
		{
			Debug.Log("[Loader] start");
			// Loads synchronously and answers through the callback.
			SingletonForGameObject<TableManager>.Instance.LoadAllData(OnTableLoadComplete);
		}

		private void OnTableLoadComplete()
		{
			Debug.Log("[Loader] tables loaded");
			SingletonForGameObject<DataManager>.Instance.ParseAll();

			FB.Init();
			// The first use creates these; the attribution starts in its Start, the reachability
			// check at once. AppEventManager.init waits for verify, which tells a new member.
			AppsflyerManager appsflyer = SingletonForGameObject<AppsflyerManager>.Instance;
			IRVManager irv = SingletonForGameObject<IRVManager>.Instance;

			StartCoroutine(VerifyStep(irv));
		}

		private IEnumerator VerifyStep(IRVManager irv_)
		{
			// The first reachability check ends by itself, answered or timed out.
			while (irv_.currentNetStatus == InternetReachabilityVerifier.Status.PendingVerification)
			{
				yield return null;
			}

			// An unreachable server is caught here, before verify is sent.
			if (irv_.currentNetStatus != InternetReachabilityVerifier.Status.NetVerified)
			{
				ShowNetworkFail(PopupNetworkDisconnected.INIT_VERIFY_NET_FAIL, NO_ANSWER_ERROR);
				yield break;
			}

			// In namespace DorteRia the simple name AccessToken is the game's own class.
			string fbID = FB.IsLoggedIn && Facebook.Unity.AccessToken.CurrentAccessToken != null ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : "0";
			Debug.Log("[Loader] verify");
			Singleton<NetworkManager>.Instance.Verify(fbID, Utility.GetDeviceID(), PlayerPrefs.GetString("ADID", string.Empty),
				SingletonForGameObject<AuthManager>.Instance.appsflyerID, OnVerifySuccess, OnVerifyFail);
		}

		private void OnVerifySuccess()
		{
			Debug.Log(Utility.UseStringBuilder("[Loader] verify ok: uid {0}, new member {1}", GameConfig.CA_UID, GameConfig.IS_NEWMEMBER));
			SingletonForGameObject<AppEventManager>.Instance.init();
			Debug.Log("[Loader] config");
			Singleton<NetworkManager>.Instance.Config();
		}

		private void OnVerifyFail()
		{
			ShowNetworkFail(PopupNetworkDisconnected.INIT_VERIFY_NET_FAIL, 0);
		}

		public void OnConfigSuccess(ConfigResData config)
		{
			Debug.Log(Utility.UseStringBuilder("[Loader] config ok: version {0}, force update {1}", config.version, config.force_update));

			if (config.force_update == 1)
			{
				// The forced notice has no close and its okay only opens the store, so the start
				// ends here.
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNoticePositive>(E_Resource.PopupNoticePositive).Set(null, PositiveNoticeType.FORCE_UPDATE);
			}
			else if (config.version > GameConfig.CLIENT_VERSION)
			{
				PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNoticePositive>(E_Resource.PopupNoticePositive).Set(RequestUserGet, PositiveNoticeType.NORMAL_UPDATE);
			}
			else
			{
				RequestUserGet();
			}
		}

		/// <summary>
		/// The popup's close retries Config; its okay carries on in local mode.
		/// </summary>
		public void OnConfigFail(int error)
		{
			ShowNetworkFail(PopupNetworkDisconnected.INIT_CONFIG_NET_FAIL, error);
		}

		private void RequestUserGet()
		{
			Debug.Log("[Loader] user get");
			Singleton<NetworkManager>.Instance.UserGet(OnUserGetSuccess, OnUserGetFail);
		}

		private void OnUserGetSuccess()
		{
			Debug.Log("[Loader] user get ok");
			SingletonForGameObject<DataManager>.Instance.GetUserData().ParseSpecVersionData(SingletonForGameObject<DataSyncManager>.Instance.versionSpecRes);
			SingletonForGameObject<DataSyncManager>.Instance.CheckServerData(StartLobby);
		}

		private void OnUserGetFail()
		{
			ShowNetworkFail(PopupNetworkDisconnected.GENERAL_NET_FAIL, 0);
		}

		private void ShowNetworkFail(int type_, int errorCode_)
		{
			Debug.Log(Utility.UseStringBuilder("[Loader] network fail: type {0}, code {1}", type_, errorCode_));
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected).Set(StartLocalMode, type_, errorCode_);
		}

		private void StartLocalMode()
		{
			Debug.Log("[Loader] local mode");
			GameConfig.IS_LOCAL = true;
			SingletonForGameObject<AppEventManager>.Instance.init();
			// No server versions: an empty list, so the shops still find one.
			SingletonForGameObject<DataManager>.Instance.GetUserData().ParseSpecVersionData(null);
			StartLobby();
		}

		private void StartLobby()
		{
			Debug.Log("[Loader] lobby start");
			EpisodeTrailerUserData episode = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(UserData.FOCUSED_EPISODE);
			SceneParamData param = new SceneParamData();
			param.state = episode.hasPassedStart ? SceneParamData.State.TYPE2 : SceneParamData.State.TYPE1;
			SingletonForGameObject<SceneTransitionManager>.Instance.ChangeScene(SceneType.E_LOBBY, param);

			SingletonForGameObject<AppEventManager>.Instance.InitialLoadingTime();
			SingletonForGameObject<AppEventManager>.Instance.SendLaunchAppevent();
		}
	}
}
