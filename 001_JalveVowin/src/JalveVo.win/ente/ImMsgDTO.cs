using System.Collections.Generic;

namespace JalveVo.win.ente {

    // 根类
    public class ImMsgDTO {
        /// <summary>
        /// Same fields as BatchComment minus the user and reply data, plus the batchComments list.
        /// featureMap values stay untyped objects.
        /// </summary>
        public string content { get; set; }
        public object originalLikeValue { get; set; }
        public long snNo { get; set; } // JavaScript 中的 Long 可以用 long 代替
        public Dictionary<string, object> featureMap { get; set; } // 使用 Dictionary 存储动态字段
        public List<BatchComment> batchComments { get; set; }
        public bool existPlusOneTag { get; set; }
    }
}
