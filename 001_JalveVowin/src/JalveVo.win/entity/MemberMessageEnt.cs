using FendaToWin.protos.douyin.entity;
using Google.Protobuf;

namespace FendaTo.win.protos.douyin.entity
{
    /// <summary>
    /// 进入直播间
    /// </summary>
    public class MemberMessageEnt : MessageEnt
    {
        public MemberMessageEnt(int type) : base(type, "member")
        {
        }

        public void setDataInfo(string nickName)
        {
            NickName = nickName;
        }

        public void setDataInfoID(string nickName, string id)
        {
            NickName = nickName;
            extra["ali_id"] = id;
        }

        public void setDataInfoALL(string nickName, string id, string country, string level)
        {
            setDataInfoID(nickName, id);
            extra["country"] = country;
            extra["level"] = level;
        }

        /// <summary>
        /// 抖音 WebcastMemberMessage
        /// </summary>
        public void setPayLoad(ByteString payload)
        {
            MemberMessage message = MemberMessage.Parser.ParseFrom(payload);
            NickName = message.User?.NickName ?? "";
        }
    }
}
