/*
 * Holds one comment from an ImMsgDTO's batchComments list: the text, an ImUserDTO, ids and flags.
 * featureMap keeps open-ended extra fields as name/value pairs.
 */
using System.Collections.Generic;

namespace JalveVo.win.ente {
    public class BatchComment {
        public string content { get; set; }
        public object originalLikeValue { get; set; }
        public long snNo { get; set; } // JavaScript 中的 Long 可以用 long 代替
        public Dictionary<string, object> featureMap { get; set; } // 使用 Dictionary 存储动态字段
        public ImUserDTO imUserDTO { get; set; }
        public int commentId { get; set; }
        public bool visible { get; set; }
        public bool hasPlusOneTag { get; set; }
        public object refCommentDTO { get; set; }
    }
}
