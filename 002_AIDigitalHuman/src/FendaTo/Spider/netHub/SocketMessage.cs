namespace FendaTo.Spider.netHub
{
    using System;
    using System.Collections.Generic;
    using System.Net.WebSockets;
    using System.Text;
    using Newtonsoft.Json;
    using NLog.Fluent;
    using System.Web;

    #nullable enable
    public class SocketMessage
    {
        internal WebSocketMessageType type;
        public ActionEntity? action;
        internal WebSocketReceiveResult? data;

        public class ActionEntity
        {
            public String action;
            public string id;
            public object data;
            public ActionEntity()
            {
                long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                this.id = timestamp.ToString();
            }

            internal void setAction(string v)
            {
                this.action = v;
            }

            internal void setData(object data)
            {
                this.data = data;
            }


            internal void setID(string id)
            {
                this.id = id;
            }
        }
        public byte[] toByteData()
        {
            string v = JsonConvert.SerializeObject(this.action!.data);
            byte[] bytes = Encoding.UTF8.GetBytes(v);
            return bytes;
        }


        public string toDataString()
        {
            string v = JsonConvert.SerializeObject(action!.data);

            return v;
        }

        public byte[] toByteDataNofity()
        {
            string v = JsonConvert.SerializeObject(action);
            byte[] bytes = Encoding.UTF8.GetBytes(v);
            return bytes;
        }

        internal string? getMessageId()
        {
            return action!.id;
        }

        internal string? getMessageAction()
        {
            return action!.action;
        }

        public static SocketMessage? getCmd(String cmd)
        {
            SocketMessage socketMessage = new SocketMessage();
            ActionEntity actionEntity = new ActionEntity();
            Dictionary<string,string> dic = new Dictionary<string, string>
            {
                { "cmd", cmd }
            };
            actionEntity.setAction(cmd);
            actionEntity.setData(dic);
            socketMessage.action = actionEntity;
            return socketMessage;
        }

        public static SocketMessage? getFfmpegExeCmd(String cmd)
        {
            SocketMessage socketMessage = new SocketMessage();
            ActionEntity actionEntity = new ActionEntity();
            Dictionary<string,string> dic = new Dictionary<string, string>
            {
                { "cmd", cmd }
            };
            actionEntity.setAction("ffmpeg");
            actionEntity.setData(dic);
            socketMessage.action = actionEntity;
            return socketMessage;
        }

        public static SocketMessage? getCode1000Cmd()
        {
            SocketMessage socketMessage = new SocketMessage();
            ActionEntity actionEntity = new ActionEntity();
            
            SocketData socketData = new SocketData(new Dictionary<string,object>
            {
                { "studioID",ConnectManager.Instance.roomID },
                {"token",ConnectManager.Instance.token },
                {"version",ConnectManager.Instance.version }
            });
            socketData.cmd = "user.noticeMain";

            actionEntity.setData(socketData);
            socketMessage.action = actionEntity;
            return socketMessage;
        }
        
        public static SocketMessage? getHeartBeat()
        {
            SocketMessage socketMessage = new SocketMessage();
            ActionEntity actionEntity = new ActionEntity();
            SocketData socketData = new SocketData(
                new Dictionary<string, object>
                {
                    { "studio_id",ConnectManager.Instance.roomID },
                    { "token",ConnectManager.Instance.token },
                    { "type","spider" },
                    { "version",ConnectManager.Instance.version}
                });
            socketData.cmd = "user.ping";
            actionEntity.setData(socketData);
            socketMessage.action = actionEntity;

            return socketMessage;
        }

        public static SocketMessage? getOKCmd()
        {
            SocketMessage socketMessage = new SocketMessage();
            ActionEntity actionEntity = new ActionEntity();
            SocketData socketData = new SocketData( new Dictionary<string, object>
            {
                { "studio_id",ConnectManager.Instance.roomID },
                {"token",ConnectManager.Instance.token },
                {"version",ConnectManager.Instance.version }
            });
            socketData.cmd = "user.spiderRelation";

            actionEntity.setData(socketData);
            socketMessage.action = actionEntity;
            return socketMessage;
        }

        public static SocketMessage? getNoticeMain(Dictionary<string,object> hashMap)
        {
            SocketMessage socketMessage = new SocketMessage();
            ActionEntity actionEntity = new ActionEntity();
            hashMap.Add("studio_id",ConnectManager.Instance.roomID);
            hashMap.Add("token", ConnectManager.Instance.token);
            hashMap.Add("version",ConnectManager.Instance.version);
            SocketData socketData = new SocketData(hashMap);
            socketData.cmd = "user.noticeMain";
            actionEntity.setData(socketData);
            socketMessage.action = actionEntity;
            return socketMessage;
        }
        
        public static SocketMessage? getSubtitle(Dictionary<string, object> hashMap)
        {
            SocketMessage socketMessage = new SocketMessage();
            ActionEntity actionEntity = new ActionEntity();
            hashMap.Add("studio_id",ConnectManager.Instance.roomID);
            hashMap.Add("token", ConnectManager.Instance.token);
            hashMap.Add("version",ConnectManager.Instance.version);
            SocketData socketData = new SocketData(hashMap);
            socketData.cmd = "interact.spider";
            actionEntity.setData(socketData);
            socketMessage.action = actionEntity;
            return socketMessage;
        }

        class SocketData
        {
            public Dictionary<String, object>? data;
            public string cmd = "user.noticeMain";
            public List<object> ext = new List<object>();

            public SocketData(Dictionary<String, object> hashMap)
            {
                long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                hashMap.Add("timesTamp", timestamp.ToString());
                this.data = hashMap;
            }
        }
    }
}
