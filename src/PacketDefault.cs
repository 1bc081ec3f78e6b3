using System;

namespace DorteRia
{
    [Serializable]
    public struct PacketDefault
    {
        public string uid;
        public string um_idx;

        public PacketDefault(string uid_, string um_idx_)
        {
            uid = uid_;
            um_idx = um_idx_;
        }

        // 발리데이션 필요 없는 항목 등에는 위 데이터만 사용
        public static PacketDefault GetDefaultValue()
        {
            // Fixed values shared by every caller. Being a struct, each call returns its own copy.
            return new PacketDefault("1000000000000001", "96");
        }
    }
} // end of namespace DorteRia
