/*
 * Base request and response packet types, plus a JSON web command built around them. A WebCommand
 * holds a request, a target URL and a typed callback. Pack turns the request into RequestString,
 * and SetResponseStringData stores the reply and unpacks it into res. Complete then hands res to
 * the callback unless the server flagged an error. Because Complete reads only res, the callback
 * gets a result only after a response has been unpacked.
 */
using System;

namespace DorteRia
{
    [Serializable]
    public class ReqPacketBase
    {

    }

    [Serializable]
    public class ResPacketBase
    {
        private static readonly string ResultSuccess = "true";

        public string result;
        public int error; // 서버로부터 받는 에러 번호
        public bool IsError() 
        {
            // Only a result of exactly "true" counts as success; null, empty or any other text is
            // an error.
            if(String.Compare(this.result, ResultSuccess) == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    public class WebCommandBase
    {
        public string URL;
        public string RequestString;
        public string ResponseStringData;

        /// <summary>
        /// Storing the reply always triggers UnPack, so parsing happens as soon as data arrives.
        /// </summary>
        public void SetResponseStringData(string data)
        {
            ResponseStringData = data;
            UnPack();
        }

        public virtual void Pack()
        {

        }

        public virtual void UnPack()
        {

        }

        public virtual void Complete()
        {

        }
    }

    public class WebCommand<RES_PACKET> : WebCommandBase where RES_PACKET : ResPacketBase
    {
        public delegate void NetReqCompleteHandler(RES_PACKET res);

        public NetReqCompleteHandler OnComplete;

        public ReqPacketBase req;
        public ResPacketBase res;

        public static WebCommand<RES_PACKET> MakeCommand(string subUrl, ReqPacketBase req, NetReqCompleteHandler callback)
        {
            // URL is the shared base URL with subUrl appended, while MakeCommandForMaptool uses
            // the map tool URL as is.
            var command = new WebCommand<RES_PACKET>
            {
                req = req,
                OnComplete = callback,
            }.MakeParam(SingletonForGameObject<NetworkManagerOLD>.Instance.URL + subUrl);
            return command;
        }

        public static WebCommand<RES_PACKET> MakeCommandForMaptool(ReqPacketBase req, NetReqCompleteHandler callback)
        {
            var command = new WebCommand<RES_PACKET>
            {
                req = req,
                OnComplete = callback,
            }.MakeParam(SingletonForGameObject<NetworkManagerOLD>.Instance.MapToolURL);
            return command;
        }

        public WebCommand<RES_PACKET> MakeParam(string url)
        {
            this.URL = url;
            return this;
        }

        public override void Pack()
        {
            try
            {
                // A serialization failure is swallowed and leaves RequestString unchanged.
                this.RequestString = UnityEngine.JsonUtility.ToJson(this.req);
            }
            catch (System.Exception)
            {
            }
        }

        public override void UnPack()
        {
            try
            {
                object c = null;
                // Surrounding whitespace is trimmed before parsing. A parse failure or null reply
                // is swallowed, and res keeps its previous value, which is null on a fresh
                // command.
                c = UnityEngine.JsonUtility.FromJson<RES_PACKET>(this.ResponseStringData.Trim());
                if (c != null)
                {
                    this.res = (RES_PACKET)c;
                }
            }
            catch (System.Exception)
            {
            }
        }

        public override void Complete()
        {
            if (this.OnComplete == null) { return; }
            // Skips callbacks whose target is a destroyed Unity object, which reports itself equal
            // to null even though the reference is not null.
            if (this.OnComplete.Target != null && this.OnComplete.Target.Equals(null)) { return; }
            // An error result stops the network with the error code and the callback is not
            // called. A null res from a failed parse is still passed on as null.
            if (this.res != null && this.res.IsError())
            {
                SingletonForGameObject<NetworkManagerOLD>.Instance.StopNetwork(string.Format("Network Error, error code : {0}", this.res.error));
                return;
            }
            this.OnComplete((RES_PACKET)this.res);
        }
    }
} // end of namespace DorteRia
