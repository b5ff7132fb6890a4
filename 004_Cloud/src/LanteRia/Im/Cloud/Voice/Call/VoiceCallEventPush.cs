/*
 * Defines a protobuf message for one voice call push: a room id, an optional operating user, and
 * at most one of eight event messages. The eight events share one slot, an object field plus a
 * case enum, so setting any event replaces the one set before it. CalculateSize and
 * InternalWriteTo must agree on which fields they emit and on their tag bytes. InternalMergeFrom
 * reads tags back and keeps any it does not recognise in an unknown field set, so they are written
 * out again. Clone and MergeFrom copy nested messages deeply instead of sharing them.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace LanteRia.Im.Cloud.Voice.Call {

  #region Messages
  /// <summary>
  /// Sealed message class. The debugger shows it through ToString, which gives its JSON diagnostic
  /// form.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class VoiceCallEventPush : pb::IMessage<VoiceCallEventPush>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory makes an empty instance that bytes are then merged into; the
    /// Parser property exposes it.
    /// </summary>
    private static readonly pb::MessageParser<VoiceCallEventPush> _parser = new pb::MessageParser<VoiceCallEventPush>(() => new VoiceCallEventPush());
    /// <summary>
    /// Holds fields whose tags this class does not handle. It stays null until one is read, which
    /// is why every use of it checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<VoiceCallEventPush> Parser { get { return _parser; } }

    /// <summary>
    /// Looks up the first message type in the file descriptor built by the companion reflection
    /// class.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::LanteRia.Im.Cloud.Voice.Call.VoiceCallEventPushReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// Implements the interface member by returning the same static descriptor, so reflection-based
    /// code sees one descriptor per type.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public VoiceCallEventPush() {
    }

    /// <summary>
    /// Deep copy constructor. The room id string is shared because strings are immutable, but
    /// Operator and the active event are cloned, so later edits to one copy never reach the other.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public VoiceCallEventPush(VoiceCallEventPush other) : this() {
      roomId_ = other.roomId_;
      Operator = other.operator_ != null ? other.Operator.Clone() : null;
      // Only the active case is cloned. Assigning through the property also sets
      // voiceCallEventCase_, so the copy ends up with the same case as the source.
      switch (other.VoiceCallEventCase) {
        case VoiceCallEventOneofCase.RequestEvent:
          RequestEvent = other.RequestEvent.Clone();
          break;
        case VoiceCallEventOneofCase.AcceptedEvent:
          AcceptedEvent = other.AcceptedEvent.Clone();
          break;
        case VoiceCallEventOneofCase.RejectedEvent:
          RejectedEvent = other.RejectedEvent.Clone();
          break;
        case VoiceCallEventOneofCase.ClosedEvent:
          ClosedEvent = other.ClosedEvent.Clone();
          break;
        case VoiceCallEventOneofCase.CancelledEvent:
          CancelledEvent = other.CancelledEvent.Clone();
          break;
        case VoiceCallEventOneofCase.AlreadyProcessedEvent:
          AlreadyProcessedEvent = other.AlreadyProcessedEvent.Clone();
          break;
        case VoiceCallEventOneofCase.TimeoutEvent:
          TimeoutEvent = other.TimeoutEvent.Clone();
          break;
        case VoiceCallEventOneofCase.DetailUpdateEvent:
          DetailUpdateEvent = other.DetailUpdateEvent.Clone();
          break;
      }

      // Copies the unknown fields too, so a cloned message re-serialises to the same bytes as its
      // source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns a deep copy built by the copy constructor above.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public VoiceCallEventPush Clone() {
      return new VoiceCallEventPush(this);
    }

    /// <summary>Field number for the "request_event" field.</summary>
    public const int RequestEventFieldNumber = 20;
    /// <summary>
    /// 请求发起
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRequestEvent RequestEvent {
      // Returns the shared slot only while the case is RequestEvent, and null otherwise. Reading
      // an inactive event never throws; it just yields null.
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.RequestEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRequestEvent) voiceCallEvent_ : null; }
      // Assigning a value makes this the active event and drops any other event. Assigning null
      // clears the slot to None, even if a different event was active.
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.RequestEvent;
      }
    }

    /// <summary>Field number for the "accepted_event" field.</summary>
    public const int AcceptedEventFieldNumber = 21;
    /// <summary>
    /// 请求被接受
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAcceptedEvent AcceptedEvent {
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.AcceptedEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAcceptedEvent) voiceCallEvent_ : null; }
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.AcceptedEvent;
      }
    }

    /// <summary>Field number for the "rejected_event" field.</summary>
    public const int RejectedEventFieldNumber = 22;
    /// <summary>
    /// 请求被拒绝
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRejectedEvent RejectedEvent {
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.RejectedEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRejectedEvent) voiceCallEvent_ : null; }
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.RejectedEvent;
      }
    }

    /// <summary>Field number for the "closed_event" field.</summary>
    public const int ClosedEventFieldNumber = 23;
    /// <summary>
    /// 结束
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallClosedEvent ClosedEvent {
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.ClosedEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallClosedEvent) voiceCallEvent_ : null; }
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.ClosedEvent;
      }
    }

    /// <summary>Field number for the "cancelled_event" field.</summary>
    public const int CancelledEventFieldNumber = 24;
    /// <summary>
    /// 取消请求
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallCancelledEvent CancelledEvent {
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.CancelledEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallCancelledEvent) voiceCallEvent_ : null; }
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.CancelledEvent;
      }
    }

    /// <summary>Field number for the "already_processed_event" field.</summary>
    public const int AlreadyProcessedEventFieldNumber = 25;
    /// <summary>
    /// 已处理
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAlreadyProcessedEvent AlreadyProcessedEvent {
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.AlreadyProcessedEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAlreadyProcessedEvent) voiceCallEvent_ : null; }
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.AlreadyProcessedEvent;
      }
    }

    /// <summary>Field number for the "timeout_event" field.</summary>
    public const int TimeoutEventFieldNumber = 26;
    /// <summary>
    /// 超时
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallTimeoutEvent TimeoutEvent {
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.TimeoutEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallTimeoutEvent) voiceCallEvent_ : null; }
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.TimeoutEvent;
      }
    }

    /// <summary>Field number for the "detail_update_event" field.</summary>
    public const int DetailUpdateEventFieldNumber = 27;
    /// <summary>
    /// Carries field number 27, the highest of the eight events. It uses the same shared slot and
    /// null-clears rule as the other event properties.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Cloud.Voice.Call.VoiceCallDetailUpdateEvent DetailUpdateEvent {
      get { return voiceCallEventCase_ == VoiceCallEventOneofCase.DetailUpdateEvent ? (global::LanteRia.Im.Cloud.Voice.Call.VoiceCallDetailUpdateEvent) voiceCallEvent_ : null; }
      set {
        voiceCallEvent_ = value;
        voiceCallEventCase_ = value == null ? VoiceCallEventOneofCase.None : VoiceCallEventOneofCase.DetailUpdateEvent;
      }
    }

    /// <summary>Field number for the "roomId" field.</summary>
    public const int RoomIdFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string, never null. Empty means the field is absent: it is neither
    /// written nor hashed, and MergeFrom does not copy it.
    /// </summary>
    private string roomId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string RoomId {
      get { return roomId_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, which keeps the never-null rule that
        // the Length checks elsewhere rely on.
        roomId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "operator" field.</summary>
    public const int OperatorFieldNumber = 2;
    /// <summary>
    /// Nested user message. Null means absent, and the setter accepts null to clear it.
    /// </summary>
    private global::LanteRia.Im.Basic.User operator_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::LanteRia.Im.Basic.User Operator {
      get { return operator_; }
      set {
        operator_ = value;
      }
    }

    /// <summary>
    /// Storage shared by all eight event properties. Its runtime type always matches
    /// voiceCallEventCase_, because only the event setters and ClearVoiceCallEvent write either
    /// field.
    /// </summary>
    private object voiceCallEvent_;
    /// <summary>Enum of possible cases for the "VoiceCallEvent" oneof.</summary>
    public enum VoiceCallEventOneofCase {
      /// <summary>
      /// Each case value equals its field number, so (int) of the case is the field number, for
      /// example TimeoutEvent is 26. None, which is 0, means no event is set.
      /// </summary>
      None = 0,
      RequestEvent = 20,
      AcceptedEvent = 21,
      RejectedEvent = 22,
      ClosedEvent = 23,
      CancelledEvent = 24,
      AlreadyProcessedEvent = 25,
      TimeoutEvent = 26,
      DetailUpdateEvent = 27,
    }
    /// <summary>
    /// Tells which event type voiceCallEvent_ holds. The getters compare against it before they
    /// cast.
    /// </summary>
    private VoiceCallEventOneofCase voiceCallEventCase_ = VoiceCallEventOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public VoiceCallEventOneofCase VoiceCallEventCase {
      get { return voiceCallEventCase_; }
    }

    /// <summary>
    /// Resets both halves of the slot together, so no stale object is left behind under the None
    /// case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearVoiceCallEvent() {
      voiceCallEventCase_ = VoiceCallEventOneofCase.None;
      voiceCallEvent_ = null;
    }

    /// <summary>
    /// Falls back to the typed overload; a null or differently typed argument becomes null there
    /// and compares unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as VoiceCallEventPush);
    }

    /// <summary>
    /// Value equality over every field, including unknown fields. A null argument gives false, and
    /// the same reference gives true at once.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(VoiceCallEventPush other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each getter returns null for inactive cases, so these eight checks in effect compare only
      // the active events. Two messages with no event pass them all.
      if (!object.Equals(RequestEvent, other.RequestEvent)) return false;
      if (!object.Equals(AcceptedEvent, other.AcceptedEvent)) return false;
      if (!object.Equals(RejectedEvent, other.RejectedEvent)) return false;
      if (!object.Equals(ClosedEvent, other.ClosedEvent)) return false;
      if (!object.Equals(CancelledEvent, other.CancelledEvent)) return false;
      if (!object.Equals(AlreadyProcessedEvent, other.AlreadyProcessedEvent)) return false;
      if (!object.Equals(TimeoutEvent, other.TimeoutEvent)) return false;
      if (!object.Equals(DetailUpdateEvent, other.DetailUpdateEvent)) return false;
      // Ordinal string comparison; the empty default on both sides counts as equal.
      if (RoomId != other.RoomId) return false;
      if (!object.Equals(Operator, other.Operator)) return false;
      // Also compares the case itself, which still separates two messages whose active events both
      // compare equal but whose cases differ.
      if (VoiceCallEventCase != other.VoiceCallEventCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// XORs the hashes of the set fields, starting from 1, so equal messages get equal hashes, as
    /// Equals requires.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only the active event adds to the hash; guarding on the case keeps the call from hitting a
      // null getter result.
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.RequestEvent) hash ^= RequestEvent.GetHashCode();
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.AcceptedEvent) hash ^= AcceptedEvent.GetHashCode();
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.RejectedEvent) hash ^= RejectedEvent.GetHashCode();
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.ClosedEvent) hash ^= ClosedEvent.GetHashCode();
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.CancelledEvent) hash ^= CancelledEvent.GetHashCode();
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.AlreadyProcessedEvent) hash ^= AlreadyProcessedEvent.GetHashCode();
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.TimeoutEvent) hash ^= TimeoutEvent.GetHashCode();
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.DetailUpdateEvent) hash ^= DetailUpdateEvent.GetHashCode();
      // An empty room id is skipped, matching how it is left out on the wire.
      if (RoomId.Length != 0) hash ^= RoomId.GetHashCode();
      if (operator_ != null) hash ^= Operator.GetHashCode();
      // Mixes in the case number, for example 20 for RequestEvent, so the chosen event kind also
      // affects the hash.
      hash ^= (int) voiceCallEventCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Renders the message through the library's diagnostic JSON formatter.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Hands the stream to the library, which calls back into InternalWriteTo below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    /// <summary>
    /// Writes fields in field-number order: room id, operator, the active event, then unknown
    /// fields. Default room id and null operator are omitted.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 10 is field 1 with length-delimited wire type 2, because (1 << 3) | 2 = 10. It fits in
      // one varint byte.
      if (RoomId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(RoomId);
      }
      // Tag 18 is field 2, length-delimited: (2 << 3) | 2 = 18.
      if (operator_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Operator);
      }
      // Field 20 gives (20 << 3) | 2 = 162. That is above 127, so the varint takes two bytes: 162
      // with the continuation bit set, then 1. The later events follow the same pattern in steps
      // of 8, up to 218, 1 for field 27.
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.RequestEvent) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(RequestEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.AcceptedEvent) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(AcceptedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.RejectedEvent) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(RejectedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.ClosedEvent) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(ClosedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.CancelledEvent) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(CancelledEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.AlreadyProcessedEvent) {
        output.WriteRawTag(202, 1);
        output.WriteMessage(AlreadyProcessedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.TimeoutEvent) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(TimeoutEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.DetailUpdateEvent) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(DetailUpdateEvent);
      }
      // Writes the preserved unknown fields back unchanged, after the known ones.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must count exactly the bytes InternalWriteTo produces. The library uses this size for length
    /// prefixes when the message is nested or serialised.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.RequestEvent) {
        // 2 is the two-byte tag for fields 20 to 27. ComputeMessageSize adds the length prefix
        // plus the body.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RequestEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.AcceptedEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(AcceptedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.RejectedEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RejectedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.ClosedEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClosedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.CancelledEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CancelledEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.AlreadyProcessedEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(AlreadyProcessedEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.TimeoutEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TimeoutEvent);
      }
      if (voiceCallEventCase_ == VoiceCallEventOneofCase.DetailUpdateEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DetailUpdateEvent);
      }
      if (RoomId.Length != 0) {
        // One tag byte plus the string's length prefix and UTF-8 bytes. For example, "abc" costs 1
        // + 1 + 3 = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(RoomId);
      }
      if (operator_ != null) {
        // One tag byte for field 2, plus the operator's length prefix and body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Operator);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges by protobuf rules. A null argument is ignored, scalar fields are copied only when
    /// set, and nested messages merge recursively instead of being replaced.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(VoiceCallEventPush other) {
      if (other == null) {
        return;
      }
      // An empty room id in the other message leaves this one's room id unchanged.
      if (other.RoomId.Length != 0) {
        RoomId = other.RoomId;
      }
      // A missing local operator is created first, so the other message's operator is merged into
      // a fresh copy and never shared by reference.
      if (other.operator_ != null) {
        if (operator_ == null) {
          Operator = new global::LanteRia.Im.Basic.User();
        }
        Operator.MergeFrom(other.Operator);
      }
      // If the other message has the same event case, its event merges into the existing one. If
      // the case differs, the getter returns null, so a new instance is created and the previous
      // event is replaced.
      switch (other.VoiceCallEventCase) {
        case VoiceCallEventOneofCase.RequestEvent:
          if (RequestEvent == null) {
            RequestEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRequestEvent();
          }
          RequestEvent.MergeFrom(other.RequestEvent);
          break;
        case VoiceCallEventOneofCase.AcceptedEvent:
          if (AcceptedEvent == null) {
            AcceptedEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAcceptedEvent();
          }
          AcceptedEvent.MergeFrom(other.AcceptedEvent);
          break;
        case VoiceCallEventOneofCase.RejectedEvent:
          if (RejectedEvent == null) {
            RejectedEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRejectedEvent();
          }
          RejectedEvent.MergeFrom(other.RejectedEvent);
          break;
        case VoiceCallEventOneofCase.ClosedEvent:
          if (ClosedEvent == null) {
            ClosedEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallClosedEvent();
          }
          ClosedEvent.MergeFrom(other.ClosedEvent);
          break;
        case VoiceCallEventOneofCase.CancelledEvent:
          if (CancelledEvent == null) {
            CancelledEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallCancelledEvent();
          }
          CancelledEvent.MergeFrom(other.CancelledEvent);
          break;
        case VoiceCallEventOneofCase.AlreadyProcessedEvent:
          if (AlreadyProcessedEvent == null) {
            AlreadyProcessedEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAlreadyProcessedEvent();
          }
          AlreadyProcessedEvent.MergeFrom(other.AlreadyProcessedEvent);
          break;
        case VoiceCallEventOneofCase.TimeoutEvent:
          if (TimeoutEvent == null) {
            TimeoutEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallTimeoutEvent();
          }
          TimeoutEvent.MergeFrom(other.TimeoutEvent);
          break;
        case VoiceCallEventOneofCase.DetailUpdateEvent:
          if (DetailUpdateEvent == null) {
            DetailUpdateEvent = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallDetailUpdateEvent();
          }
          DetailUpdateEvent.MergeFrom(other.DetailUpdateEvent);
          break;
      }

      // Unknown fields from both messages are combined; the helper returns the set to keep.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Hands the stream to the library, which drives InternalMergeFrom below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    /// <summary>
    /// Reads tags until ReadTag returns 0, which marks the end of the input. Each known tag is
    /// decoded, and any other tag is kept as an unknown field.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are stored rather than dropped, so a message with newer fields can
            // be re-sent intact.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A repeated field 1 overwrites the room id, so the last value read wins.
            RoomId = input.ReadString();
            break;
          }
          // A repeated field 2 merges into the operator already read, instead of replacing it.
          case 18: {
            if (operator_ == null) {
              Operator = new global::LanteRia.Im.Basic.User();
            }
            input.ReadMessage(Operator);
            break;
          }
          // 162 is the first varint byte of the field 20 tag. ReadTag returns the whole decoded
          // value, so the trailing 1 byte never appears as a separate case.
          case 162: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRequestEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRequestEvent();
            // A second occurrence of the same event merges with the earlier one. A different event
            // read earlier is discarded when the builder is assigned.
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.RequestEvent) {
              subBuilder.MergeFrom(RequestEvent);
            }
            input.ReadMessage(subBuilder);
            // Assigned only after a successful read. If decoding throws, the previous event is
            // left in place.
            RequestEvent = subBuilder;
            break;
          }
          case 170: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAcceptedEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAcceptedEvent();
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.AcceptedEvent) {
              subBuilder.MergeFrom(AcceptedEvent);
            }
            input.ReadMessage(subBuilder);
            AcceptedEvent = subBuilder;
            break;
          }
          case 178: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRejectedEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRejectedEvent();
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.RejectedEvent) {
              subBuilder.MergeFrom(RejectedEvent);
            }
            input.ReadMessage(subBuilder);
            RejectedEvent = subBuilder;
            break;
          }
          case 186: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallClosedEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallClosedEvent();
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.ClosedEvent) {
              subBuilder.MergeFrom(ClosedEvent);
            }
            input.ReadMessage(subBuilder);
            ClosedEvent = subBuilder;
            break;
          }
          case 194: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallCancelledEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallCancelledEvent();
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.CancelledEvent) {
              subBuilder.MergeFrom(CancelledEvent);
            }
            input.ReadMessage(subBuilder);
            CancelledEvent = subBuilder;
            break;
          }
          case 202: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAlreadyProcessedEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAlreadyProcessedEvent();
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.AlreadyProcessedEvent) {
              subBuilder.MergeFrom(AlreadyProcessedEvent);
            }
            input.ReadMessage(subBuilder);
            AlreadyProcessedEvent = subBuilder;
            break;
          }
          case 210: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallTimeoutEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallTimeoutEvent();
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.TimeoutEvent) {
              subBuilder.MergeFrom(TimeoutEvent);
            }
            input.ReadMessage(subBuilder);
            TimeoutEvent = subBuilder;
            break;
          }
          case 218: {
            global::LanteRia.Im.Cloud.Voice.Call.VoiceCallDetailUpdateEvent subBuilder = new global::LanteRia.Im.Cloud.Voice.Call.VoiceCallDetailUpdateEvent();
            if (voiceCallEventCase_ == VoiceCallEventOneofCase.DetailUpdateEvent) {
              subBuilder.MergeFrom(DetailUpdateEvent);
            }
            input.ReadMessage(subBuilder);
            DetailUpdateEvent = subBuilder;
            break;
          }
        }
      }
    }
  }
  #endregion
}

#endregion Designer generated code
