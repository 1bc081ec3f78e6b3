using System;

namespace DorteRia
{
    [Serializable]
    public class PacketLevelDataParam
    {
        public string target;
        public int start;
        public int end;
    } // end of class PacketLevelDataParam

    [Serializable]
    public class PacketUserInfo
    {
        public string name;
    } // end of class PacketUserInfo

    //"game": [{
    //		"gid": 5,
    //		"difficulty": 1,
    //		"clear_condition": "1,5",
    //		"items": 64,
    //		"boosters": 0,
    //		"move_cnt": 13,
    //		"powerup": 1,
    //		"drop_data": "",
    //		"board_data": "1,0,0,0,0,0,1,0,0,8,0,2,0,0,8,0,0,0,0,4,0,0,5,0,0",
    //		"system_data": "0,0,0,0,0,0",
    //		"mission_data": "0,0,0,0"
    // }]
    [Serializable]
    public class PacketGameInfo
    {
        /// <summary>
        /// Field names must match the server JSON keys exactly, since JsonUtility maps by name. A
        /// mismatch leaves the default value without any error.
        /// </summary>
        public int gid;
        public int difficulty;
        /// <summary>
        /// GameRetryBoard splits this on '-' and shows at most four conditions.
        /// </summary>
        public string clear_condition;
        public int items;
        /// <summary>
        /// A bit mask. Bit i makes booster slot i usable in GameRetryBoard.
        /// </summary>
        public int boosters;
        public int move_cnt;
        public int powerup;
        public string drop_data;
        public string board_data;
        public string system_data;
        public string mission_data;
    }
} // end of namespace DorteRia
