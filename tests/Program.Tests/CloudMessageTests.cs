using Google.Protobuf;
using LanteRia.Im.Basic;
using LanteRia.Im.Cloud.Message;
using LanteRia.Im.Cloud.Voice.Call;
using LanteRia.Im.Message;
using Xunit;

namespace Program.Tests
{
    public class CloudMessageTests
    {
        [Fact]
        public void MessagesRoundTripThroughBytes()
        {
            var push = new VoiceCallEventPush { RoomId = "r1", Operator = new User(), TimeoutEvent = new VoiceCallTimeoutEvent() };
            var pushBack = VoiceCallEventPush.Parser.ParseFrom(push.ToByteArray());
            Assert.Equal(push, pushBack);
            Assert.Equal(VoiceCallEventPush.VoiceCallEventOneofCase.TimeoutEvent, pushBack.VoiceCallEventCase);

            var keepAlive = new VoiceCallKeepAliveRequest { RoomId = "r2" };
            Assert.Equal("r2", VoiceCallKeepAliveRequest.Parser.ParseFrom(keepAlive.ToByteArray()).RoomId);

            var setting = new GroupSettingRequest { GroupId = "g1", BatchUpdate = new GroupSettingBatchUpdate() };
            Assert.Equal(setting, GroupSettingRequest.Parser.ParseFrom(setting.ToByteArray()));

            var session = new ChatSession { Target = new User(), TargetId = 77, Cursor = "c", Mute = true, Extra = ByteString.CopyFromUtf8("x"), MarkedUnread = true };
            session.LatestMessage.Add(new LanteRia.Im.Message.Message());
            session.RemindBody.Add(new RemindBody());
            var sessionBack = ChatSession.Parser.ParseFrom(session.ToByteArray());
            Assert.Equal(session, sessionBack);
            Assert.Single(sessionBack.LatestMessage);
        }

        [Fact]
        public void DescriptorsLoadWithTheirDependencies()
        {
            Assert.Equal("AcFunDanmu.Im.Cloud.Voice.Call.VoiceCallEventPush", VoiceCallEventPush.Descriptor.FullName);
            Assert.Equal("AcFunDanmu.Im.Basic.User", VoiceCallEventPush.Descriptor.FindFieldByName("operator").MessageType.FullName);
            Assert.Equal("roomId", VoiceCallKeepAliveRequest.Descriptor.FindFieldByNumber(1).Name);
            Assert.Equal("AcFunDanmu.Im.Cloud.Message.GroupSettingRename", GroupSettingRequest.Descriptor.FindFieldByName("rename").MessageType.FullName);
            Assert.Equal("AcFunDanmu.Im.Message.SessionStatus", ChatSession.Descriptor.FindFieldByName("status").EnumType.FullName);
            Assert.Equal(24, ChatSession.Descriptor.Fields.InFieldNumberOrder().Count);
            Assert.Equal("{ \"roomId\": \"r\", \"closedEvent\": { } }", JsonFormatter.Default.Format(new VoiceCallEventPush { RoomId = "r", ClosedEvent = new VoiceCallClosedEvent() }));
        }
    }
}
