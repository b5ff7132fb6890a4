using FendaToWin.protos.douyin.entity;
using Google.Protobuf;

namespace FendaTo.win.protos.douyin.entity
{
    /// <summary>
    /// 点赞, content 为点赞数
    /// </summary>
    public class LikeMessageEnt : MessageEnt
    {
        public LikeMessageEnt(int type) : base(type, "like")
        {
        }

        public void setLikeInfo(string nickName, string count)
        {
            NickName = nickName;
            Content = count;
        }

        /// <summary>
        /// 抖音 WebcastLikeMessage
        /// </summary>
        public void setPayLoad(ByteString payload)
        {
            LikeMessage message = LikeMessage.Parser.ParseFrom(payload);
            setLikeInfo(message.User?.NickName ?? "", message.Count.ToString());
        }
    }
}
