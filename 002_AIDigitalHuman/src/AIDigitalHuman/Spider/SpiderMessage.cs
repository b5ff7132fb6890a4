/*
 * Data shape for an interaction message: a cmd that defaults to "interact.spider", plus a nested
 * payload of string fields.
 */
namespace FendaTo.Spider
{
    public class SpiderMessage
    {
        public SpiderData data;
        public string cmd = "interact.spider";

        public class SpiderData
        {
            public string type;
            public string nickname;
            public string content;
            public string studio_id;
            public string token;
        }
    }
}
