namespace JalveVo.win.ente {

    // 一条直播间消息 (c 字段)
    public class RootObject {
        public ImMsgDTO imMsgDTO { get; set; }
    }
}
