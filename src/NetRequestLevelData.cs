using System;
using UnityEngine;

namespace DorteRia
{
    // [꼭 지켜야 할 규칙]
    // RES_PACKET에 필드만 추가해서는 안되며, JSON-Parsing되는 모든 객체의 필드가 추가되어야 합니다.
    //      왜냐하면, 클래스 필드 타입이 일반적인것이 아니면, JsonUtility 로 파싱시, NullPointException이 나기 때문입니다.
    // 로그인 없이 맵툴과 통신
    [Serializable]
    public class ReqPacketLevelData : ReqPacketBase
    {
        public string cmd;
        public string table;
        public PacketLevelDataParam param;
    }

    [Serializable]
    public class ResPacketLevelData : ResPacketBase
    {
        public PacketUserInfo user;
        public System.Collections.Generic.List<PacketGameInfo> game;
    }

    public class NetRequestLevelData
    {
        /// <summary>
        /// start and end are both set to level, so exactly one level is asked for. The request goes
        /// to MapToolURL and carries no access token.
        /// </summary>
        public static void Request(int level, WebCommand<ResPacketLevelData>.NetReqCompleteHandler callback)
        {
            var packet = new ReqPacketLevelData();
            packet.cmd = "load";
            packet.table = "default";
            packet.param = new PacketLevelDataParam();
            packet.param.target = "1";
            packet.param.start = level;
            packet.param.end = level;

            SingletonForGameObject<NetworkManagerOLD>.Instance.StartNetwork(WebCommand<ResPacketLevelData>.MakeCommandForMaptool(packet, (ResPacketLevelData res) => {
                // res can be null when the reply failed to parse, because Complete passes a null
                // res through.
                callback.Invoke(res);
            }));
        }
    } // end of class NetRequestLevelData
} // end of namespace DorteRia
