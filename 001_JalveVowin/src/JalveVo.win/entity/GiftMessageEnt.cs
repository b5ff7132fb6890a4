using FendaToWin.protos.douyin.entity;
using Google.Protobuf;

namespace FendaTo.win.protos.douyin.entity
{
    /// <summary>
    /// 礼物, content 为礼物名
    /// </summary>
    public class GiftMessageEnt : MessageEnt
    {
        public GiftMessageEnt(int type) : base(type, "gift")
        {
        }

        public void setGiftInfo(string nickName, string giftName)
        {
            NickName = nickName;
            Content = giftName;
        }

        /// <summary>
        /// 抖音 WebcastGiftMessage
        /// </summary>
        public void setPayLoad(ByteString payload)
        {
            GiftMessage message = GiftMessage.Parser.ParseFrom(payload);
            setGiftInfo(message.User?.NickName ?? "", message.Gift?.Name ?? "");
        }
    }
}
