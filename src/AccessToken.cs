/*
 * Keeps the current bearer token with its issued and expiry seconds, and holds outgoing requests
 * while a new token is fetched. SavePacketAndRequestAccesToken queues a request and starts one
 * Verify call at a time. That call's OnSuccess or OnFail then replays or fails every queued
 * request and empties the queue. SetData decodes the middle dot-separated segment of the token to
 * fill iat and exp, and records the device time of the save, which IsExpire uses to age the token.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class AccessToken : Singleton<AccessToken>
    {
        /// <summary>
        /// Issued-at and expiry in seconds, filled by SetData from the JSON keys of the same names;
        /// they are public so JsonUtility can populate them.
        /// </summary>
        public int iat;
        public int exp;

        string _strToken;
        /// <summary>
        /// Time.realtimeSinceStartup at the moment SetData ran; IsExpire adds the time elapsed
        /// since then to iat.
        /// </summary>
        float _nTokenSaveSeconds;

        /// <summary>
        /// Requests waiting for a token; _bLoading stays true from the Verify call until OnSuccess
        /// or OnFail resets it through OnCommon.
        /// </summary>
        List<WaitPacketItem> _listWaitPacketItem;
        bool _bLoading;

        public AccessToken()
        {
            _listWaitPacketItem = new List<WaitPacketItem>();
            _bLoading = false;
        }

        public bool IsAccessTokenPacket(NetworkManager.E_Packet ePacket_)
        {
            return ePacket_ == NetworkManager.E_Packet.VERIFY || ePacket_ == NetworkManager.E_Packet.CONFIG;
        }

        public bool IsExpire()
        {
            if(string.IsNullOrEmpty(GetToken()) == true)
            {
                return true;
            }

            // Ages the token by device running time, not by the clock. With iat 1000, exp 1600,
            // saved at 50 s and now at 700 s, 1000 + 650 = 1650 > 1600, so the token is expired. A
            // missing token also counts as expired.
            return iat + (Time.realtimeSinceStartup - _nTokenSaveSeconds) > exp;
        }

        public string GetToken()
        {
            return _strToken;
        }

        public void SavePacketAndRequestAccesToken(string strData_, NetworkManager.E_Packet ePacket_, NetworkManager.DelegateOnReceive onReceive_, NetworkManager.DelegateOnSuccess onSuccess_ = null, NetworkManager.DelegateOnFail onFail_ = null)
        {
            var waitPacketItem = new WaitPacketItem();
            waitPacketItem.data = strData_;
            waitPacketItem.ePacket = ePacket_;
            waitPacketItem.onReceive = onReceive_;
            waitPacketItem.onSuccess = onSuccess_;
            waitPacketItem.onFail = onFail_;
            _listWaitPacketItem.Add(waitPacketItem);

            // While a Verify call is in flight, later callers only join the queue, so one token
            // request serves them all.
            if(_bLoading == true)
            {
                return ;
            }
            _bLoading = true;

            string adid = PlayerPrefs.GetString("ADID", string.Empty);
            string apf_id = SingletonForGameObject<AuthManager>.Instance.appsflyerID;

            // Sends the Facebook user id when logged in with a current token, otherwise "0".
            if(Facebook.Unity.FB.IsLoggedIn && Facebook.Unity.AccessToken.CurrentAccessToken != null)
            {
                var fbID = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
                Singleton<NetworkManager>.Instance.Verify(fbID, Utility.GetDeviceID(), adid, apf_id, OnSuccess, OnFail);
            }
            else
            {
                Singleton<NetworkManager>.Instance.Verify("0", Utility.GetDeviceID(), adid, apf_id, OnSuccess, OnFail);
            }
        }

        void OnSuccess()
        {
            var nCount = _listWaitPacketItem.Count;
            for(int i = 0; i < nCount; i++)
            {
                var item = _listWaitPacketItem[i];
                // Queued items with no onReceive are not resent, and OnCommon then drops them with
                // the rest of the list.
                if(item.onReceive != null)
                {
                    Singleton<NetworkManager>.Instance.SendAndWaitPacket(item.data, item.ePacket, item.onReceive, item.onSuccess, item.onFail);
                }
            }

            OnCommon();
        }

        /// <summary>
        /// On failure the queued requests are discarded and their onFail callbacks are called.
        /// </summary>
        void OnFail()
        {
            // Copies the queue and resets state before running callbacks, so an onFail that queues
            // a new request starts a fresh Verify and is not wiped by the clear.
            var listFail = new List<WaitPacketItem>(_listWaitPacketItem);
            OnCommon();
            foreach(var item in listFail)
            {
                if(item.onFail != null)
                {
                    item.onFail();
                }
            }
        }

        void OnCommon()
        {
            _bLoading = false;
            _listWaitPacketItem.Clear();
        }

        public void SetData(string str_)
        {
            var data = str_.Split('.');
            string strTokenData = data[1];
            // Restores Base64 padding the segment may lack: length 10 gives 10 % 4 = 2, so two '='
            // are added; length 12 gives 4, which is reset to 0.
            int nPad = 4 - strTokenData.Length % 4;
            if(nPad == 4)
            {
                nPad = 0;
            }
            
            string strPad = string.Empty;
            for(int i = 0; i < nPad; i++)
            {
                strPad = Utility.UseStringBuilder("{0}=", strPad);
            }
            strTokenData = Utility.UseStringBuilder("{0}{1}", strTokenData, strPad);
            byte[] tokenData = System.Convert.FromBase64String(strTokenData);
            string dataString = System.Text.Encoding.UTF8.GetString(tokenData);

            //{"iat":1566532910,"exp":1568347310}
            AccessToken token = JsonUtility.FromJson<AccessToken>(dataString);
            // Stores the whole string passed in with a "Bearer " prefix, while iat and exp come
            // from the separate object parsed just above.
            _strToken = Utility.UseStringBuilder("Bearer {0}", str_);
            _nTokenSaveSeconds = Time.realtimeSinceStartup;
            iat = token.iat;
            exp = token.exp;
        }
    } // end of class AccessToken

    /// <summary>
    /// One deferred request, with its payload, packet type and callbacks, replayed by OnSuccess or
    /// failed by OnFail.
    /// </summary>
    public class WaitPacketItem
    {
        public string data;
        public NetworkManager.E_Packet ePacket;
        public NetworkManager.DelegateOnReceive onReceive;
        public NetworkManager.DelegateOnSuccess onSuccess;
        public NetworkManager.DelegateOnFail onFail;
    }
} // end of script
