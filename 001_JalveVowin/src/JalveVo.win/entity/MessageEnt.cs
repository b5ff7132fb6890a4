using System.Collections.Generic;
using Newtonsoft.Json;

namespace FendaTo.win.protos.douyin.entity
{
    /// <summary>
    /// 发给数字人服务器的直播间消息, 键与 SpiderMessage.SpiderData 一致 (type 为平台 Live 值)
    /// </summary>
    public abstract class MessageEnt
    {
        private readonly int type;
        private readonly string msgType;
        protected readonly Dictionary<string, object> extra = new Dictionary<string, object>();

        protected MessageEnt(int type, string msgType)
        {
            this.type = type;
            this.msgType = msgType;
        }

        public string NickName { get; protected set; } = "";
        public string Content { get; protected set; } = "";

        public virtual Dictionary<string, object> toFormatDictionary()
        {
            Dictionary<string, object> map = new Dictionary<string, object>
            {
                { "type", type },
                { "msg_type", msgType },
                { "nickname", NickName ?? "" },
                { "content", Content ?? "" }
            };
            foreach (var item in extra)
            {
                map[item.Key] = item.Value ?? "";
            }
            return map;
        }

        public string toString()
        {
            return JsonConvert.SerializeObject(toFormatDictionary());
        }
    }
}
