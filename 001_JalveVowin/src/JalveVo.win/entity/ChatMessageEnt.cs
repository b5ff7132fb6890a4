using System.Collections.Generic;
using FendaToWin.protos.douyin.entity;
using Google.Protobuf;

namespace FendaTo.win.protos.douyin.entity
{
    /// <summary>
    /// 评论
    /// </summary>
    public class ChatMessageEnt : MessageEnt
    {
        public string productId = "";

        public ChatMessageEnt(int type) : base(type, "chat")
        {
        }

        public void setDataInfo(string nickName, string content, string avatar = null, bool fromSelf = false)
        {
            NickName = nickName;
            Content = content;
            extra["avatar"] = avatar;
            extra["from_self"] = fromSelf;
        }

        public void setChatInfo(string nickName, string content, bool fromSelf = false, string aliId = null, string country = null, string level = null)
        {
            NickName = nickName;
            Content = content;
            extra["from_self"] = fromSelf;
            extra["ali_id"] = aliId;
            extra["country"] = country;
            extra["level"] = level;
        }

        /// <summary>
        /// 抖音 WebcastChatMessage
        /// </summary>
        public void setPayLoad(ByteString payload)
        {
            ChatMessage message = ChatMessage.Parser.ParseFrom(payload);
            NickName = message.User?.NickName ?? "";
            Content = message.Content;
        }

        public override Dictionary<string, object> toFormatDictionary()
        {
            Dictionary<string, object> map = base.toFormatDictionary();
            map["product_id"] = productId ?? "";
            return map;
        }
    }
}
