using System;
using Google.Protobuf;
using LanteRia.Im.Cloud.Message;
using LanteRia.Im.Cloud.Voice.Call;
using LanteRia.Im.Message;

// 用法: CloudExample <roomId> <groupId> <targetId> <cursor>
// 由命令行的值构造四种消息, 序列化后再解析, 按描述符打印 JSON
class Program
{
    static void Main(string[] args)
    {
        string roomId = args.Length > 0 ? args[0] : "room-1";
        string groupId = args.Length > 1 ? args[1] : "group-1";
        long targetId = args.Length > 2 ? long.Parse(args[2]) : 1;
        string cursor = args.Length > 3 ? args[3] : "";

        Show(new VoiceCallEventPush { RoomId = roomId, AcceptedEvent = new VoiceCallAcceptedEvent() }, VoiceCallEventPush.Parser);
        Show(new VoiceCallKeepAliveRequest { RoomId = roomId }, VoiceCallKeepAliveRequest.Parser);
        Show(new GroupSettingRequest { GroupId = groupId, Rename = new GroupSettingRename() }, GroupSettingRequest.Parser);
        Show(new ChatSession { TargetId = targetId, Cursor = cursor, UnreadMsgCount = 1, Mute = true }, ChatSession.Parser);
    }

    static void Show<T>(T message, MessageParser<T> parser) where T : IMessage<T>
    {
        byte[] bytes = message.ToByteArray();
        T parsed = parser.ParseFrom(bytes);
        Console.WriteLine($"{parsed.Descriptor.FullName} ({bytes.Length} bytes): {JsonFormatter.Default.Format(parsed)}");
    }
}
