/*
 * Sends game requests to a server as JSON POST bodies through BestHTTP and routes each reply to a
 * handler for that packet type. A public packet method builds a request struct and passes it to
 * SendAndWaitPacket. While the token is expired, that method hands the call to AccessToken.
 * Otherwise it takes a pooled HTTPRequest from GetHttpRequest, posts it to GameConfig.SERVER_URL
 * plus the path from GetURI, and starts WaitForResponseCoroutine on the DorteRiaDK instance. The
 * coroutine returns the request to the pool and calls the handler, which parses the reply, checks
 * its error code through CheckError and writes results into DataManager and other singletons. A
 * second path stores a packet through LocalPacketManager first and deletes the stored copy only
 * after the server accepts it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System;
using System.Net;
using System.IO;

using UnityEngine;
using UnityEngine.Networking;
using BestHTTP;
using System.Net.NetworkInformation;

using DorteRia.PopupSystem;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
    /// <summary>
    /// Singleton, so every caller shares the two request pools and the loading counter below.
    /// </summary>
    public class NetworkManager : Singleton<NetworkManager>
    {
        #region Values
        /// <summary>
        /// Path prefixes used by GetURI; for example CATEGORY_SHOP gives "/shop" and
        /// "/shop/buy/jewel".
        /// </summary>
        public const string CATEGORY_AUTH = "auth";
        public const string CATEGORY_USER = "user";
        public const string CATEGORY_GAME = "game";
        public const string CATEGORY_SHOP = "shop";

        /// <summary>
        /// Typed view of _nNetworkLoading; MIN equals the counter's start value, so the first
        /// SendAndWaitPacket call passes E_Network.MIN to its coroutine.
        /// </summary>
        private enum E_Network
		{
			MIN = int.MinValue,
			MAX = int.MaxValue
		}

        /// <summary>
        /// Each value names one server call: GetURI maps it to a path and ExecuteError lists every
        /// value except NONE. SendLocalPacket matches a stored file name back to a value by its
        /// name, so a value's name must match the name a packet was stored under.
        /// </summary>
        public enum E_Packet
        {
            /// <summary>
            /// Has no path in GetURI, which returns an empty string for it, and falls to the
            /// default branch of ExecuteError.
            /// </summary>
            NONE = 0,

            VERIFY,
            CONFIG,
            USER_NAME,
            FURNITURE_GET,
            FURNITURE_SET,
            USER_UPDATE,
            USER_GET,
            GAME_END,
            SHOP_INFO,
            SHOP_BUY_JEWEL,
            SHOP_BUY_LIFE,
            SHOP_BUY_MOVE,
            SHOP_BUY_ITEM,
            SHOP_BUY_BOOSTER,
            USER_BOOSTER_GET,
            USER_BOOSTER_SET,
            USER_INGAMEITEM_GET,
            USER_INGAMEITEM_SET,
            DAILY_REWARD_SET,

            
        }



        /// <summary>
        /// Finished requests ready for reuse; GetHttpRequest takes from the front, and both
        /// response coroutines add a request back once it completes, skipping one already listed.
        /// </summary>
        List<HTTPRequest> _listAvailableRequest = new List<HTTPRequest>();
        /// <summary>
        /// Requests that have been sent and have not yet finished; SendPacketToServer adds each one
        /// and the coroutines remove it after the wait.
        /// </summary>
        List<HTTPRequest> _listUseRequest = new List<HTTPRequest>();
        /// <summary>
        /// Read and then incremented by SendAndWaitPacket; it starts at int.MinValue, so its first
        /// value is E_Network.MIN.
        /// </summary>
        int _nNetworkLoading = int.MinValue;
        #endregion

        #region Send
        /// <summary>
        /// Stores the packet through LocalPacketManager first, then sends it only while IRVManager
        /// reports NetVerified. If the status is anything else, the stored copy stays in place and
        /// no request is made. T must be a struct, which JsonUtility serializes field by field.
        /// </summary>
        void SendPacket<T>(T data_, E_Packet ePacket_) where T : struct
        {
            string strPath = Singleton<LocalPacketManager>.instance.Write<T>(data_, ePacket_.ToString());

            // The status only decides whether to send; the packet has already been stored above in
            // either case.
            if (SingletonForGameObject<IRVManager>.Instance.currentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
            {

                // The string goes to the two-argument SendLocalPacket, whose object parameter
                // casts it back to a string instead of serializing it a second time.
                string strData = UnityEngine.JsonUtility.ToJson(data_);
                SendLocalPacket(strPath, strData);
            }
        }
        
        /// <summary>
        /// Serializes the struct with JsonUtility and forwards to the string overload, so both
        /// overloads share the token check and the response handling.
        /// </summary>
        void SendAndWaitPacket<T>(T data_, E_Packet ePacket_, DelegateOnReceive onReceive_, DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null) where T : struct
        {
            string strData = UnityEngine.JsonUtility.ToJson(data_);
            SendAndWaitPacket(strData, ePacket_, onReceive_, onSuccess_, onFail_);
        }

        /// <summary>
        /// Main send path for calls that need a reply. onReceive_ parses the reply text and returns
        /// true on success; only then is onSuccess_ called. onFail_ is passed along so the handler
        /// and ExecuteError can call it.
        /// </summary>
        public void SendAndWaitPacket(string strData_, E_Packet ePacket_, DelegateOnReceive onReceive_, DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null)
        {
            // Packets that AccessToken treats as token packets skip this check. For any other
            // packet with an expired token, the body and all callbacks go to AccessToken and
            // nothing is sent here.
            if (Singleton<AccessToken>.instance.IsAccessTokenPacket(ePacket_) == false && Singleton<AccessToken>.Instance.IsExpire())
            {
                Singleton<AccessToken>.Instance.SavePacketAndRequestAccesToken(strData_, ePacket_, onReceive_, onSuccess_, onFail_);

                return;
            }

            HTTPRequest request = SendPacketToServer(strData_, GetURI(ePacket_), ePacket_);
            if (request != null)
            {

                // Reads the counter before incrementing it; e.g. the first call gets int.MinValue
                // (E_Network.MIN) and leaves the counter at int.MinValue + 1.
                E_Network eNetwork = (E_Network)_nNetworkLoading;
				_nNetworkLoading++;


				// The coroutine runs on the DorteRiaDK instance, so Unity stops it, and the reply
				// is not handled, if that object is deactivated or destroyed first.
				SingletonForGameObject<DorteRiaDK>.Instance.StartCoroutine(WaitForResponseCoroutine(request, ePacket_, eNetwork, onReceive_, onSuccess_, onFail_));
            }

        }



        /// <summary>
        /// Builds and sends a POST to SERVER_URL plus strURI_, e.g. SERVER_URL + "/shop" for
        /// SHOP_INFO. The request is listed in _listUseRequest before it is sent, and it is
        /// returned so the caller can wait on it.
        /// </summary>
        HTTPRequest SendPacketToServer(string strData_, string strURI_, E_Packet ePacket_)
        {
            HTTPRequest request = GetHttpRequest(Utility.UseStringBuilder("{0}{1}", GameConfig.SERVER_URL, strURI_));
            _listUseRequest.Add(request);

            request.SetHeader("Content-Type", "application/json");
            if (Singleton<AccessToken>.Instance.IsAccessTokenPacket(ePacket_) == false)
			{
                // Token packets go out without an Authorization header; every other packet carries
                // the current token from AccessToken.
                request.AddHeader("Authorization", Singleton<AccessToken>.Instance.GetToken());
			}
            request.MethodType = HTTPMethods.Post;
            // A pooled request keeps values from its last use, so its redirect and download state
            // is reset before it is sent again.
            request.IsRedirected = false;
            request.RedirectCount = 0;
            request.Downloaded = request.DownloadLength = 0;
            // The JSON string becomes the body as UTF-8 bytes.
            request.RawData = System.Text.Encoding.UTF8.GetBytes(strData_);

            request.Send();

            return request;
        }

        /// <summary>
        /// Waits for a request from SendAndWaitPacket, returns it to the pool, and then chooses
        /// between ExecuteError and onReceive_ based on the request state and the reply.
        /// </summary>
        IEnumerator WaitForResponseCoroutine(HTTPRequest request_, E_Packet ePacket_, E_Network eNetwork_, DelegateOnReceive onReceive_, DelegateOnSuccess onSuccess_, DelegateOnFail onFail_)
        {
            // A BestHTTP request can be yielded inside a coroutine; execution resumes once the
            // request has finished, in any state.
            yield return request_;

            // Moves the request from in-use to available; the Contains checks keep a request from
            // being listed twice in either pool.
            if (_listUseRequest.Contains(request_))
            {
                _listUseRequest.Remove(request_);
            }

            if (_listAvailableRequest.Contains(request_) == false)
            {
                _listAvailableRequest.Add(request_);
            }

            string strData = string.Empty;

            // A failed state that carries an exception ends here, and ExecuteError calls onFail_.
            // A failed state with no exception falls through to the reply checks below.
            switch (request_.State)
            {
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                case HTTPRequestStates.Aborted:
                case HTTPRequestStates.Error:
                    {
                        if (request_.Exception != null)
                        {
                            // -1 marks a failure that has no server error code.
                            ExecuteError(ePacket_, -1, request_, onFail_);
                            yield break;
                        }
                        break;
                    }
            }
            
			// Some unknown. All strcut sended response text with error code.
			if (request_.Response == null)
			{
				ExecuteError(ePacket_, -1, request_, onFail_);
			}

			// Some unknown. All strcut sended response text with error code.
			else if (string.IsNullOrEmpty(request_.Response.DataAsText))
			{
				ExecuteError(ePacket_, -1, request_, onFail_);
			}
			else if (onReceive_(request_.Response.DataAsText, ePacket_, onFail_))
            {
                // onSuccess_ runs only when the handler returned true. On false nothing more
                // happens here, so any call to onFail_ is up to the handler.
                if (onSuccess_ != null)
                    onSuccess_();
            }
		}

        #endregion
        #region Local Packet

        /// <summary>
        /// Cached separator used to split stored packet paths into segments.
        /// </summary>
        static char _directorySeparatorChar = Path.DirectorySeparatorChar;
        /// <summary>
        /// Resends a stored packet when only its path and data are known. The packet type is the
        /// part of the last path segment before the first dot; e.g. a last segment of
        /// SHOP_INFO.json gives SHOP_INFO. If that name does not convert to an E_Packet, nothing is
        /// sent.
        /// </summary>
        public void SendLocalPacket(string strPath_, object objData_)
        {
            // A string is used as is; any other object is serialized with JsonUtility.
            string strData = objData_ as string ?? UnityEngine.JsonUtility.ToJson(objData_);
            string[] aPath = strPath_.Split(_directorySeparatorChar);
            string strLast = aPath[aPath.Length - 1];
            string strPacketName = strLast.Split('.')[0];

            E_Packet ePacket = E_Packet.NONE;
            if (Utility.TryConvertEnumToEnum(strPacketName, out ePacket))
            {
                SendLocalPacket(strPath_, strData, ePacket);
            }
        }
        /// <summary>
        /// Sends stored data with no callbacks. With an expired token and a non-token packet it
        /// returns without sending, which leaves the stored file in place.
        /// </summary>
        public void SendLocalPacket(string strPath_, string strData_, E_Packet ePacket_)
        {
            if (Singleton<AccessToken>.instance.IsAccessTokenPacket(ePacket_) == false && Singleton<AccessToken>.Instance.IsExpire())
            {
                return;
            }

            HTTPRequest request = SendPacketToServer(strData_, GetURI(ePacket_), ePacket_);
            if (request != null)
            {
                // Only the response coroutine decides the outcome, and it deletes the stored file
                // when the send succeeds.
                SingletonForGameObject<DorteRiaDK>.Instance.StartCoroutine(WaitForResponseByLocalDataSaveCoroutine(request, strPath_));
            }

        }
        /// <summary>
        /// Returns the request to the pool and deletes the stored file at strPath_ only when the
        /// reply has text and an error code of zero or less. Failed states, missing or empty
        /// replies and positive error codes all leave the file in place.
        /// </summary>
        IEnumerator WaitForResponseByLocalDataSaveCoroutine(HTTPRequest request_, string strPath_)
        {
            yield return request_;

            // List.Remove returns false when the request is not listed, so no Contains check is
            // needed here.
            _listUseRequest.Remove(request_);
            if (_listAvailableRequest.Contains(request_) == false)
            {
                _listAvailableRequest.Add(request_);
            }

            // Unlike WaitForResponseCoroutine, any failed state stops here whether or not an
            // exception is set.
            switch (request_.State)
            {
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                case HTTPRequestStates.Aborted:
                case HTTPRequestStates.Error:
                    {
                        yield break;
                    }
            }

            // An answer with an error code (a rejected token too) was not taken, so the packet stays saved.
            if (request_.Response == null || string.IsNullOrEmpty(request_.Response.DataAsText) || UnityEngine.JsonUtility.FromJson<ResPacketBase>(request_.Response.DataAsText).error > 0)
            {
                yield break;
            }

            // Deleting only after the checks above keeps the packet stored until the server has
            // accepted it.
            Singleton<LocalPacketManager>.Instance.Delete(strPath_);
        }



        #endregion

        #region Http server request
        /// <summary>
        /// Reuses the oldest pooled request when the pool has one, clearing it and pointing it at
        /// the new URI; otherwise it creates a new request. In both branches an invalid strURI_
        /// throws from the System.Uri constructor.
        /// </summary>
        HTTPRequest GetHttpRequest(string strURI_)
        {
            HTTPRequest request = null; ;
            if (_listAvailableRequest.Count > 0)
            {
                request = _listAvailableRequest[0];
                request.Clear();
                _listAvailableRequest.RemoveAt(0);
                request.Uri = new System.Uri(strURI_);
            }
            else
            {
                request = new HTTPRequest(new System.Uri(strURI_));
            }

            return request;
        }
        /// <summary>
        /// Maps a packet to its path under SERVER_URL. User paths insert GameConfig.CA_UID, which
        /// OnVerify sets, so they need a completed Verify first; e.g. USER_BOOSTER_SET with CA_UID
        /// 1234 gives "/user/1234/booster/update". NONE, or any value without a case, gives an
        /// empty string, so the request goes to SERVER_URL itself.
        /// </summary>
        string GetURI(E_Packet ePacket_)
        {
            switch (ePacket_)
            {
                case E_Packet.VERIFY:
                    {
                        return Utility.UseStringBuilder("/{0}/verify", CATEGORY_AUTH);
                    }
                case E_Packet.CONFIG:
                    {
                        // The only path that is not built from a category constant.
                        return "/config";
                    }
                case E_Packet.USER_NAME:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/nickname", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.FURNITURE_SET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/furniture/batch", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.FURNITURE_GET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/furniture", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.USER_UPDATE:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/update", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.USER_GET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}", CATEGORY_USER, GameConfig.CA_UID);
                    }
                // Game and shop paths carry no user id; where one is sent, it is in the request
                // body as uid.
                case E_Packet.GAME_END:
                    {
                        return Utility.UseStringBuilder("/{0}/end", CATEGORY_GAME);
                    }
                case E_Packet.SHOP_INFO:
                    {
                        return Utility.UseStringBuilder("/{0}", CATEGORY_SHOP);
                    }
                case E_Packet.SHOP_BUY_JEWEL:
                    {
                        return Utility.UseStringBuilder("/{0}/buy/jewel", CATEGORY_SHOP);
                    }
                case E_Packet.SHOP_BUY_LIFE:
                    {
                        return Utility.UseStringBuilder("/{0}/buy/life", CATEGORY_SHOP);
                    }
                case E_Packet.SHOP_BUY_MOVE:
                    {
                        return Utility.UseStringBuilder("/{0}/buy/move", CATEGORY_SHOP);
                    }
                case E_Packet.SHOP_BUY_ITEM:
                    {
                        return Utility.UseStringBuilder("/{0}/buy/item", CATEGORY_SHOP);
                    }
                case E_Packet.SHOP_BUY_BOOSTER:
                    {
                        return Utility.UseStringBuilder("/{0}/buy/booster", CATEGORY_SHOP);
                    }
                case E_Packet.USER_BOOSTER_GET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/booster", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.USER_BOOSTER_SET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/booster/update", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.USER_INGAMEITEM_GET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/item", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.USER_INGAMEITEM_SET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/item/update", CATEGORY_USER, GameConfig.CA_UID);
                    }
                case E_Packet.DAILY_REWARD_SET:
                    {
                        return Utility.UseStringBuilder("/{0}/{1}/reward/daily", CATEGORY_USER, GameConfig.CA_UID);
                    }
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Handles a failed call. For the listed packets it calls onFail_ only when a request is
        /// given, which is the transport-failure case. Any other packet shows a common popup with
        /// the request state and a localized table string, and calls onFail_ when the popup's
        /// callback fires.
        /// </summary>
        void ExecuteError(E_Packet ePacket_, int nErrorCode_, HTTPRequest request_, DelegateOnFail onFail_)
        {
            switch (ePacket_)
            {
                case E_Packet.VERIFY:
                case E_Packet.CONFIG:
                case E_Packet.USER_NAME:
                case E_Packet.FURNITURE_GET:
                case E_Packet.FURNITURE_SET:
                case E_Packet.USER_UPDATE:
                case E_Packet.USER_GET:
                case E_Packet.GAME_END:
                case E_Packet.SHOP_INFO:
                case E_Packet.SHOP_BUY_JEWEL:
                case E_Packet.SHOP_BUY_LIFE:
                case E_Packet.SHOP_BUY_MOVE:
                case E_Packet.SHOP_BUY_ITEM:
                case E_Packet.SHOP_BUY_BOOSTER:
                case E_Packet.USER_BOOSTER_GET:
                case E_Packet.USER_BOOSTER_SET:
                case E_Packet.USER_INGAMEITEM_GET:
                case E_Packet.USER_INGAMEITEM_SET:
                case E_Packet.DAILY_REWARD_SET:
                    {
                        // An answer's error code comes from CheckError with no request; its handler calls onFail.
                        if (request_ != null)
                        {
                            ExecuteOnFail(onFail_);
                        }
                        break;
                    }
                default:
                    {
                        string strMsg = Utility.UseStringBuilder("{0}\n{1}", request_.State, SingletonForGameObject<TableManager>.Instance.GetstringtableRow(130000).GetLocalString());
                        PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupCommon>(E_Resource.PopupCommon).SetType(strMsg,
						delegate { if (onFail_ != null) { onFail_(); } });
                            break;
                    }
			}
        }
        /// <summary>
        /// Returns true for an error code above zero and passes that code to ExecuteError without a
        /// request; for the listed packets ExecuteError then does nothing, so the caller still has
        /// to handle onFail_. E.g. error 0 or -1 returns false, and error 3 returns true.
        /// </summary>
        bool CheckError(int nErrorCode_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            if (nErrorCode_ > 0)
            {
                ExecuteError(ePacket_, nErrorCode_, null, onFail_);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Some handlers also treat a reply as failed when its message is exactly this text; a null
        /// message gives false through the null-conditional and ??.
        /// </summary>
        bool CheckTimeOut(string message)
        {
            return message?.Equals("Endpoint request timed out") ?? false;
        }



        #endregion

        #region Delegate
		/// <summary>
		/// Called by WaitForResponseCoroutine after the handler has returned true.
		/// </summary>
		public delegate void DelegateOnSuccess();
		/// <summary>
		/// Parses the reply text for ePacket_ and returns true on success; onFail_ is passed in so
		/// the handler can report a failure.
		/// </summary>
		public delegate bool DelegateOnReceive(string strData_, E_Packet ePacket_, DelegateOnFail onFail_);
		/// <summary>
		/// Reports a failed call; it can be invoked by ExecuteError, by a handler or by a popup
		/// callback.
		/// </summary>
		public delegate void DelegateOnFail();
        #endregion


        #region Packet


        #region Common

        /// <summary>
        /// Auth
        /// </summary>
        public void Verify(string fb_id, string device_id, string ad_id, string af_id, DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null)
        {
            // Builds the VERIFY body from the given ids plus fixed device, verify type and app
            // version fields; verify_id is sent empty.
            VerifyReq data = new VerifyReq();
            data.device = "android";
			data.verify_type = "google";
            data.verify_id = string.Empty;
            data.facebook_id = fb_id;
            data.device_id = device_id;
            data.ad_id = ad_id;
            data.app_ver = "1.3.23";
            data.af_id = af_id;
            data.tag = SingletonForGameObject<AppsflyerManager>.Instance.GetUserAquisitionTypeForServerPacket();
            // GameConfig.TEMP_VERIFY collects the tag and a separator here, and OnVerify later
            // appends the reply text, so the value grows with each call.
            GameConfig.TEMP_VERIFY += data.tag + "////";
            SendAndWaitPacket(data, E_Packet.VERIFY, OnVerify, onSuccess_, onFail_);
        }
        /// <summary>
        /// On success, stores the token with AccessToken and the uid in AuthManager,
        /// GameConfig.CA_UID and the PlayerPrefs key "cauid"; GetURI reads CA_UID for later user
        /// paths. On an error code, it calls onFail_ once itself, because CheckError does not.
        /// </summary>
        bool OnVerify(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            GameConfig.TEMP_VERIFY += strData_;
            VerifyRes res = UnityEngine.JsonUtility.FromJson<VerifyRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
                ExecuteOnFail(onFail_);
            }
            else
            {
                AccessToken.Instance.SetData(res.access_token);
                AuthManager.Instance.setCAID(res.uid);
                GameConfig.CA_UID = res.uid;
                PlayerPrefs.SetInt("cauid", res.uid);
                // Only newmember == 1 marks a new member; any other value gives false.
                GameConfig.IS_NEWMEMBER = res.newmember == 1 ? true : false;

            }


            return !bFail;
        }
        
        public void Verify_Wrong()
        {
            ConfigReq data = new ConfigReq();
            SendAndWaitPacket(data, E_Packet.VERIFY, OnVerify);
        }

        /// <summary>
        /// Handlers use this to call onFail_ only when one was given.
        /// </summary>
        void ExecuteOnFail(DelegateOnFail onFail_)
        {
            if (onFail_ != null)
            {
                onFail_();
            }
        }




        /// <summary>
        /// Config
        /// </summary>
        public void Config(DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null)
        {
            // Sends the CONFIG body with a fixed device string and version number; OnConfig hands
            // the outcome to Loader.
            ConfigReq data = new ConfigReq();
            data.device = "android";
            data.version = 39;
            SendAndWaitPacket(data, E_Packet.CONFIG, OnConfig, onSuccess_, onFail_);
        }
        /// <summary>
        /// On failure, passes the server error code to Loader.OnConfigFail and does not call
        /// onFail_ here. On success, gives Loader the config and gives DataSyncManager the reply's
        /// data version.
        /// </summary>
        bool OnConfig(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            ConfigRes res = UnityEngine.JsonUtility.FromJson<ConfigRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
                SingletonForGameObject<Loader>.Instance.OnConfigFail(res.error);
            }
            else
            {
                SingletonForGameObject<Loader>.Instance.OnConfigSuccess(res.config);
                SingletonForGameObject<DataSyncManager>.Instance.versionSpecRes = res.data_ver;
            }

            return !bFail;
        }


        /// <summary>
        /// 닉네임
        /// </summary>
        public void NickName(string name_)
        {
            // Sent without success or fail callbacks, so OnNickNaming's return value is read only
            // by WaitForResponseCoroutine.
            NicknameReq data = new NicknameReq();
            data.nickname = name_;
            SendAndWaitPacket(data, E_Packet.USER_NAME, OnNickNaming);
        }
        bool OnNickNaming(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            NicknameRes res = UnityEngine.JsonUtility.FromJson<NicknameRes>(strData_);

            if (CheckError(res.error, ePacket_, onFail_))
            {
                return false;
            }


            return true;
        }



        #endregion

        #region Furniture

        /// <summary>
        /// Sends the furniture for one episode together with the local coin count; when
        /// GetTrailerUserDataParam returns an empty array, nothing is sent.
        /// </summary>
        public void FurnitureSet(int episodeID_)
        {
            FurnitureParamSpec[] furnitureSpecs = DataManager.Instance.GetUserData().trailerUserData.GetTrailerUserDataParam(episodeID_, true);
            if (furnitureSpecs.Length == 0)
            {
                return;
            }

            FurnitureSetReq data = new FurnitureSetReq();

            data.coin = DataManager.Instance.GetUserData().basicUserData.coin;
            data.furniture = furnitureSpecs;
                SendAndWaitPacket(data, E_Packet.FURNITURE_SET, OnFurnitureSet); ;
        }

        /// <summary>
        /// Same as FurnitureSet, but it sends the furniture from GetAllTrailerUserParamArray
        /// instead of that of a single episode.
        /// </summary>
        public void FurnitureAllSet()
        {
            FurnitureParamSpec[] furnitureSpecs = DataManager.Instance.GetUserData().trailerUserData.GetAllTrailerUserParamArray(true);
            if (furnitureSpecs.Length == 0)
                return;

            FurnitureSetReq data = new FurnitureSetReq();

            data.coin = DataManager.Instance.GetUserData().basicUserData.coin;
            data.furniture = furnitureSpecs;
            SendAndWaitPacket(data, E_Packet.FURNITURE_SET, OnFurnitureSet);
        }


        /// <summary>
        /// On success, stores the server's furniture and data version locally. On an error nothing
        /// changes, and onFail_ is null because the senders pass none.
        /// </summary>
        bool OnFurnitureSet(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            FurnitureSetRes res = UnityEngine.JsonUtility.FromJson<FurnitureSetRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                DataManager.Instance.GetUserData().trailerUserData.SaveServerDataPoint(res.furniture);
                DataManager.Instance.GetUserData().specVersionUserData.UpdateServerVersionData(res.data_ver);
            }


            return !bFail;
        }



        #endregion

        #region User

        /// <summary>
        /// Sends coin, level (gid), jewel (credit) and life_time, which is the item_cnt of the item
        /// spec with IDX 31, all read from local data.
        /// </summary>
        public void UserUpdate()
        {
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
			ItemUserDataSpec itemUserData = DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(31);
            UserUpdateReq data = new UserUpdateReq();
            data.coin = basicUserData.coin;
            data.level = basicUserData.gid;
            data.jewel = basicUserData.credit;
            data.life_time = itemUserData.item_cnt;
            SendAndWaitPacket(data, E_Packet.USER_UPDATE, OnUserUpdate);
        }
        /// <summary>
        /// Only reports success or failure; the reply changes no local data.
        /// </summary>
        bool OnUserUpdate(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            UserUpdateRes res = UnityEngine.JsonUtility.FromJson<UserUpdateRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }


            return !bFail;
        }


        /// <summary>
        /// Fetches the server's user data; onSuccess_ runs after OnUserGet has stored it.
        /// </summary>
        public void UserGet(DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null)
        {            
            SendAndWaitPacket(new UserGetReq(), E_Packet.USER_GET, OnUserGet, onSuccess_, onFail_);
        }

        bool OnUserGet(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            UserGetRes res = UnityEngine.JsonUtility.FromJson<UserGetRes>(strData_);


            // A timeout text in message also counts as a failure, even when the error code is
            // zero.
            bool bFail = CheckError(res.error, ePacket_, onFail_) || CheckTimeOut(res.message);
			if (bFail)
			{
                ExecuteOnFail(onFail_);
            }
            else
            {
                // The whole response is kept on DataSyncManager, and daily_reward == 1 sets
                // HAS_DAILY_REWARD.
                SingletonForGameObject<DataSyncManager>.Instance.userServerData = res;
                GameConfig.HAS_DAILY_REWARD = (res.daily_reward == 1 ? true : false);
                SingletonForGameObject<DataSyncManager>.Instance.versionSpecRes = res.data_ver;
            }

            return !bFail;
        }


        #endregion

        #region Game

        /// <summary>
        /// Reports the end of a level with the local currencies, the moves left and the count of
        /// the item spec with IDX 31; success is always sent as true.
        /// </summary>
        public void GameEnd(int leftMove_)
        {
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
			ItemUserDataSpec itemUserData = DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(31);
            GameEndReq data = new GameEndReq();
            data.uid = basicUserData.ca_uid;
            data.level = basicUserData.gid;
            data.coin = basicUserData.coin;
            data.jewel = basicUserData.credit;
            data.success = true;
            data.move = leftMove_;
            data.life_time = itemUserData.item_cnt;

            // The item and booster arrays are attached only when they are non-empty; otherwise
            // those fields keep their default value.
            IngameItemUserParamSpec[] ingameItemSpecs = DataManager.Instance.GetUserData().itemUserData.GetIngameItemSpecArray(true);
            if (ingameItemSpecs.Length > 0)
                data.item = ingameItemSpecs;

            BoosterUserParamSpec[] boosterSpecs = DataManager.Instance.GetUserData().itemUserData.GetBoosterSpecArray(true);
            if (boosterSpecs.Length > 0)
                data.booster = boosterSpecs;

            SendAndWaitPacket(data, E_Packet.GAME_END, OnGameEnd);
        }
        /// <summary>
        /// On success, overwrites the local item and booster counts with the server's counts and
        /// updates the data version.
        /// </summary>
        bool OnGameEnd(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            GameEndRes res = UnityEngine.JsonUtility.FromJson<GameEndRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                DataManager.Instance.GetUserData().itemUserData.SaveServerItemCount(res.item, res.booster);
                DataManager.Instance.GetUserData().specVersionUserData.UpdateServerVersionData(res.data_ver);
            }


            return !bFail;
        }

        #endregion

        #region Shop

        /// <summary>
        /// Loads the shop products; onSuccess_ runs after OnShopInfo has parsed them.
        /// </summary>
        public void ShopInfo(DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null)
        {
            SendAndWaitPacket(new ShopInfoReq(), E_Packet.SHOP_INFO, OnShopInfo, onSuccess_, onFail_);
        }
        bool OnShopInfo(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            ShopInfoRes res = UnityEngine.JsonUtility.FromJson<ShopInfoRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_) || CheckTimeOut(res.message);
			if (bFail == false)
			{
			}

            if (bFail)
            {
                ExecuteOnFail(onFail_);
            }
            else
            {
                // Parses the products into the jewel shop spec data and records the reply's data
                // version under JEWEL_SHOP.
                DataManager.Instance.GetSpecData().jewelShopSpecData.ParseProduct(res);
                DataManager.Instance.GetUserData().specVersionUserData.UpdateVersionSyncData(E_SpecType.JEWEL_SHOP, res.data_ver);
            }

            return !bFail;
        }

        /// <param name="id">dayta_spec_jewel_shop.xlsx 의 데이터</param>
        public void ShopJewel(string strProductID, string signature_, string purchaseData_, int id)
        {

            // Sends the store signature, the purchase data, the spec id and the local state. The
            // product id used to complete the purchase is looked up from the reply's id in
            // OnShopJewel.
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
            ShopJewelReq data = new ShopJewelReq();
            data.uid = basicUserData.ca_uid;
            data.id = id;
            data.signature = signature_;
            data.purchase = purchaseData_;
            data.jewel = basicUserData.credit;
            data.coin = basicUserData.coin;
            data.level = basicUserData.gid;


            IngameItemUserParamSpec[] ingameItemSpecs = DataManager.Instance.GetUserData().itemUserData.GetIngameItemSpecArray(true);
            if (ingameItemSpecs.Length > 0)
                data.item = ingameItemSpecs;

            BoosterUserParamSpec[] boosterSpecs = DataManager.Instance.GetUserData().itemUserData.GetBoosterSpecArray(true);
            if (boosterSpecs.Length > 0)
                data.booster = boosterSpecs;

            SendAndWaitPacket(data, E_Packet.SHOP_BUY_JEWEL, OnShopJewel);
        }
        /// <summary>
        /// On an error, shows the disconnected popup and completes nothing. On success, in order,
        /// it reads the spec for res.id, notes the jewel count, adds jewel_amount, stores the pay
        /// totals, updates the lobby, reports verification complete to InAppPurchaser for the
        /// spec's product id, saves item counts and the version, and logs the earning.
        /// </summary>
        bool OnShopJewel(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            ShopJewelRes res = UnityEngine.JsonUtility.FromJson<ShopJewelRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
                PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected).Set(null, 1, 0);
            }
            else
            {
                // res.id must match a product in the jewel shop spec data, because spec is used
                // without a check.
                JewelShopSpec spec = DataManager.Instance.GetSpecData().jewelShopSpecData.GetProductSpecByID(res.id);
                string strProductID = spec.product_id;

                // Read before EarnJewel so the event gets the count from before the purchase; e.g.
                // 120 before plus a jewel_amount of 50 logs 50 earned with 120 before.
                int beforeJewel = DataManager.Instance.GetUserData().basicUserData.credit;

                DataManager.Instance.GetUserData().basicUserData.EarnJewel(spec.jewel_amount, true);

                DataManager.Instance.GetUserData().basicUserData.UpdatePayInfo(res.user.pay_total, res.user.pay_cnt, res.user.pay_date);
                LobbyUIManager.Instance.OnConsumeJewel();
                InAppPurchaser.Instance.ServerVerificationComplete(strProductID);
                DataManager.Instance.GetUserData().itemUserData.SaveServerItemCount(res.item, res.booster);
                DataManager.Instance.GetUserData().specVersionUserData.UpdateServerVersionData(res.data_ver);

				AppEventManager.Instance.JewelEarned(spec.jewel_amount, beforeJewel, "Purchased with Real Money");
                
            }

            return !bFail;
        }



        /// <summary>
        /// Sends idx_ with the local jewel count and uid; the reply only updates the data version.
        /// </summary>
        public void ShopLife(int idx_)
        {
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
            ShopLifeReq data = new ShopLifeReq();
            data.idx = idx_;
            data.jewel = basicUserData.credit;
            data.uid = basicUserData.ca_uid;

            SendAndWaitPacket(data, E_Packet.SHOP_BUY_LIFE, OnShopLife);
        }
        bool OnShopLife(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            ShopLifeRes res = UnityEngine.JsonUtility.FromJson<ShopLifeRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                DataManager.Instance.GetUserData().specVersionUserData.UpdateServerVersionData(res.data_ver);
            }


            return !bFail;
        }


        public void ShopMove(int idx_ = 41)
        {
            // Sends the local jewel count and uid; the reply only updates the data version.
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
            ShopMoveReq data = new ShopMoveReq();
            data.jewel = basicUserData.credit;
            data.uid = basicUserData.ca_uid;

            SendAndWaitPacket(data, E_Packet.SHOP_BUY_MOVE, OnShopMove);
        }
        bool OnShopMove(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            ShopMoveRes res = UnityEngine.JsonUtility.FromJson<ShopMoveRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                DataManager.Instance.GetUserData().specVersionUserData.UpdateServerVersionData(res.data_ver);
            }


            return !bFail;
        }



        /// <summary>
        /// item_id가 35, 36 인 스핀이나 망치(power_up)을 구매할때만 "jewel" 가 차감이 된다. 이유는 다른 것들은 이미 서버에 체크가 되어있는 보유개수를 통해 차감이 되고있다.
        /// </summary>
        /// <param name="itemIDX_">35, 36만 권장</param>
        public void ShopItem(int itemIDX_)
        {
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
            ItemUserDataSpec itemUserData = DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(itemIDX_);
            ShopItemReq data = new ShopItemReq();
            data.uid = basicUserData.ca_uid;
            data.item_id = itemIDX_;
            // cnt is the local count of that item before the purchase.
            data.cnt = itemUserData.item_cnt;
            data.jewel = basicUserData.credit;

            SendAndWaitPacket(data, E_Packet.SHOP_BUY_ITEM, OnShopItem);
        }
        bool OnShopItem(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            ShopItemRes res = UnityEngine.JsonUtility.FromJson<ShopItemRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                // The server's count replaces the local count of the item id named in the reply.
                DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(res.item.item_id).SetServerDataPoint(res.item.cnt);
                DataManager.Instance.GetUserData().specVersionUserData.UpdateServerVersionData(res.data_ver);
            }


            return !bFail;
        }


        /// <summary>
        /// ※ booster_id가 23, 24 인 부스터(해머, 스핀)를 구매할때만 "jewel" 가 차감이 된다. 이유는 다른 것들은 이미 서버에 체크가 되어있는 보유개수를 통해 차감이 되고있다.
        /// </summary>
        public void ShopBooster(int boosterIDX_)
        {
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
            // Booster ids are looked up in the same item spec data as items, and cnt is the local
            // count before the purchase.
            ItemUserDataSpec itemUserData = DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(boosterIDX_);
            ShopBoosterReq data = new ShopBoosterReq();
            data.uid = basicUserData.ca_uid;
            data.booster_id = boosterIDX_;
            data.cnt = itemUserData.item_cnt;
            data.jewel = basicUserData.credit;

            SendAndWaitPacket(data, E_Packet.SHOP_BUY_BOOSTER, OnShopBooster);
        }
        bool OnShopBooster(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            ShopBoosterRes res = UnityEngine.JsonUtility.FromJson<ShopBoosterRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                // The server's count replaces the local count of the booster id named in the
                // reply.
                DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX(res.booster.booster_id).SetServerDataPoint(res.booster.cnt);
                DataManager.Instance.GetUserData().specVersionUserData.UpdateServerVersionData(res.data_ver);
            }


            return !bFail;
        }



        /// <summary>
        /// Requests the user's boosters; OnUserBoosterGet only checks the error code and stores
        /// nothing.
        /// </summary>
        public void UserBoosterGet()
        {
            UserBoosterGetReq data = new UserBoosterGetReq();
            SendAndWaitPacket(data, E_Packet.USER_BOOSTER_GET, OnUserBoosterGet);
        }
        bool OnUserBoosterGet(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            UserBoosterGetRes res = UnityEngine.JsonUtility.FromJson<UserBoosterGetRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }

            return !bFail;
        }

        /// <summary>
        /// Returns early when GetBoosterSpecArray(true) is empty; otherwise it sends the array from
        /// GetBoosterSpecArray(false).
        /// </summary>
        public void UserBoosterSet()
        {

            BoosterUserParamSpec[] boosterSpecs = DataManager.Instance.GetUserData().itemUserData.GetBoosterSpecArray(true);
            if (boosterSpecs.Length == 0)
                return;


            UserBoosterSetReq data = new UserBoosterSetReq();
            data.booster = DataManager.Instance.GetUserData().itemUserData.GetBoosterSpecArray(false);
            SendAndWaitPacket(data, E_Packet.USER_BOOSTER_SET, OnUserBoosterSet);
        }
        bool OnUserBoosterSet(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            UserBoosterSetRes res = UnityEngine.JsonUtility.FromJson<UserBoosterSetRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }


            return !bFail;
        }



        /// <summary>
        /// Fetches the in-game item counts; OnUserIngameItemGet stores them.
        /// </summary>
        public void UserIngameItemGet()
        {
            UserIngameItemGetReq data = new UserIngameItemGetReq();
            SendAndWaitPacket(data, E_Packet.USER_INGAMEITEM_GET, OnUserIngameItemGet);
        }
        bool OnUserIngameItemGet(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            UserIngameItemGetRes res = UnityEngine.JsonUtility.FromJson<UserIngameItemGetRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                // Passes null for boosters, so only item counts are saved from this reply.
                DataManager.Instance.GetUserData().itemUserData.SaveServerItemCount(res.item, null);
            }


            return !bFail;
        }

        /// <summary>
        /// Sends the array from GetIngameItemSpecArray(true), or nothing when that array is empty.
        /// </summary>
        public void UserIngameItemSet()
        {
            IngameItemUserParamSpec[] ingameItemSpecs = DataManager.Instance.GetUserData().itemUserData.GetIngameItemSpecArray(true);
            if (ingameItemSpecs.Length == 0)
                return;


            UserIngameItemSetReq data = new UserIngameItemSetReq();
            data.item = ingameItemSpecs;
            SendAndWaitPacket(data, E_Packet.USER_INGAMEITEM_SET, OnUserIngameItemSet);
        }
        /// <summary>
        /// Reads the reply with the same response type as the get call and stores the returned item
        /// counts the same way.
        /// </summary>
        bool OnUserIngameItemSet(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            UserIngameItemGetRes res = UnityEngine.JsonUtility.FromJson<UserIngameItemGetRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }
            else
            {
                DataManager.Instance.GetUserData().itemUserData.SaveServerItemCount(res.item, null);
            }


            return !bFail;
        }


        /// <summary>
        /// Sends an empty body; the handler only checks the error code.
        /// </summary>
        public void SetDailyReward()
        {
            DailyRewardSetReq data = new DailyRewardSetReq();
            SendAndWaitPacket(data, E_Packet.DAILY_REWARD_SET, OnSetDailyRewardSet);
        }
        bool OnSetDailyRewardSet(string strData_, E_Packet ePacket_, DelegateOnFail onFail_)
        {
            DailyRewardSetRes res = UnityEngine.JsonUtility.FromJson<DailyRewardSetRes>(strData_);

            bool bFail = CheckError(res.error, ePacket_, onFail_);
            if (bFail)
            {
            }


            return !bFail;
        }



        /// <summary>
        /// Routes a hard-currency purchase by the item's group id: 1 goes to ShopItem, 2 to
        /// ShopBooster, 5 to ShopLife and 4 to ShopMove, and any other group sends no purchase.
        /// UserUpdate and FurnitureAllSet are then always sent straight away, without waiting for
        /// the purchase reply, so they carry the local values as of this call.
        /// </summary>
        public void ShopHardCurrencyItem(int idx_)
        {
            switch (ItemDefinition.GetGroupIDByItemIDX(idx_))
            {
                case 1:
                    {
                        ShopItem(idx_);
                        break;
                    }
                case 2:
                    {
                        ShopBooster(idx_);
                        break;
                    }
                case 5:
                    {
                        ShopLife(idx_);
                        break;
                    }
                case 4:
                    {
                        ShopMove(idx_);
                        break;
                    }
            }

            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;

            this.UserUpdate();

            this.FurnitureAllSet();
        }


        #endregion


        #endregion
    }
}
