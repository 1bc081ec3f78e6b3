using System;
using System.Collections;
using UnityEngine;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
	/// <summary>
	/// Holds the server's copy of the profile (from UserGet) and settles it against the local one:
	/// when they differ the player chooses in PopupDataSync which one to keep.
	/// </summary>
	public class DataSyncManager : SingletonForGameObject<DataSyncManager>
	{
		public UserGetRes userServerData;
		public SpecVersionParamData[] versionSpecRes;

		protected override void DorteRiaAwake()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Called after the start's UserGet. onDone runs at once when nothing differs, else after
		/// PopupDataSync has closed.
		/// </summary>
		public void CheckServerData(Action onDone)
		{
			SyncWithServerData(delegate (bool hasUpdated)
			{
				if (onDone != null)
					onDone();
			});
		}

		/// <summary>
		/// Verifies again with the Facebook id (the server may answer with that account's uid), gets
		/// its profile, offers PopupDataSync when it differs, then shows PopupFBConnected.
		/// onComplete gets true when the server's profile was loaded.
		/// </summary>
		public void OnFacebookAccountConnected(string facebookUserId, Action<bool> onComplete)
		{
			string adid = PlayerPrefs.GetString("ADID", string.Empty);
			string afid = SingletonForGameObject<AuthManager>.Instance.appsflyerID;

			Singleton<NetworkManager>.Instance.Verify(facebookUserId, Utility.GetDeviceID(), adid, afid,
				delegate
				{
					Singleton<NetworkManager>.Instance.UserGet(
						delegate
						{
							SyncWithServerData(delegate (bool hasUpdated)
							{
								PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupFBConnected>(E_Resource.PopupFBConnected);
								if (onComplete != null)
									onComplete(hasUpdated);
							});
						},
						OnFacebookSyncFail);
				},
				OnFacebookSyncFail);
		}

		private void OnFacebookSyncFail()
		{
			PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected).Set(null, PopupNetworkDisconnected.FB_VERIFY_FAIL);
		}

		/// <summary>
		/// A new member has nothing on the server yet, so the local profile is sent. Otherwise the
		/// values UserUpdate sends (level, coin, jewel) are compared; stage is not, since UserUpdate
		/// cannot send it and it would never settle.
		/// </summary>
		private void SyncWithServerData(Action<bool> onDone_)
		{
			BasicUserData userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			if (GameConfig.IS_NEWMEMBER)
			{
				Singleton<NetworkManager>.Instance.UserUpdate();
				onDone_(false);
				return;
			}

			if (userServerData.user.level == userData.gid && userServerData.user.coin == userData.coin && userServerData.user.jewel == userData.credit)
			{
				onDone_(false);
				return;
			}

			StartCoroutine(ProcessDataSyncPopup(onDone_));
		}

		private IEnumerator ProcessDataSyncPopup(Action<bool> onDone_)
		{
			PopupDataSync popup = PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupDataSync>(E_Resource.PopupDataSync);

			bool hasUpdated = false;
			// true is Cancel (keep the local profile and send it), false is Load Game. The popup
			// does not close on a choice, so it is hidden here.
			popup.Set(delegate (bool isCancel)
			{
				if (isCancel)
				{
					Singleton<NetworkManager>.Instance.UserUpdate();
				}
				else
				{
					SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.UpdateWithServerData(userServerData);
					hasUpdated = true;
				}
				popup.Hide();
			});

			// The close button hides it without a choice; the local profile then stays as it is.
			while (popup != null && popup.gameObject.activeSelf)
				yield return null;

			onDone_(hasUpdated);
		}
	}
}
