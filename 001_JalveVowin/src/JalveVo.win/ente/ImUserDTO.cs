namespace JalveVo.win.ente {

    // 评论用户
    public class ImUserDTO {
        public string userName { get; set; }
        public string userType { get; set; }
    }
}
