/*
 * Holds a request naming a group by string id plus at most one of thirteen setting-change
 * payloads, all sharing a single oneof slot. The slot is an object field paired with a case enum:
 * each typed getter returns the object only when the case matches, and each setter overwrites
 * both, so assigning one payload drops whichever was active before. Copying, equality, hashing,
 * size calculation, binary writing and merging all branch on that case, so only the active payload
 * takes part. Parsing runs through InternalMergeFrom, which maps wire tags to fields and stores
 * unrecognised ones so they are written back out unchanged. Schema metadata comes from
 * GroupSettingRequestReflection, where this type is message index 0.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace LanteRia.Im.Cloud.Message {

  #region Messages
  /// <summary>
  /// Sealed Protocol Buffers message; the debugger display shows the JSON diagnostic text produced
  /// by ToString.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class GroupSettingRequest : pb::IMessage<GroupSettingRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser for the type; its factory creates a fresh empty instance for every parse,
    /// so parsed messages never share state.
    /// </summary>
    private static readonly pb::MessageParser<GroupSettingRequest> _parser = new pb::MessageParser<GroupSettingRequest>(() => new GroupSettingRequest());
    /// <summary>
    /// Stays null until a tag not matched in InternalMergeFrom is read; those fields are kept here
    /// so copying, equality, size and writing carry them along.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "rename" field.</summary>
    public const int RenameFieldNumber = 2;

    /// <summary>Field number for the "desc" field.</summary>
    public const int DescFieldNumber = 3;

    /// <summary>Field number for the "joinNeedPermission" field.</summary>
    public const int JoinNeedPermissionFieldNumber = 4;

    /// <summary>Field number for the "invitePermission" field.</summary>
    public const int InvitePermissionFieldNumber = 5;

    /// <summary>Field number for the "groupMembersSilence" field.</summary>
    public const int GroupMembersSilenceFieldNumber = 6;

    /// <summary>Field number for the "groupAdminTransfer" field.</summary>
    public const int GroupAdminTransferFieldNumber = 7;

    /// <summary>Field number for the "settingUpdateOnlyAdmin" field.</summary>
    public const int SettingUpdateOnlyAdminFieldNumber = 8;

    /// <summary>Field number for the "remindAllOnlyAdmin" field.</summary>
    public const int RemindAllOnlyAdminFieldNumber = 9;

    /// <summary>Field number for the "batchUpdate" field.</summary>
    public const int BatchUpdateFieldNumber = 10;

    /// <summary>Field number for the "groupMemberTempSilence" field.</summary>
    public const int GroupMemberTempSilenceFieldNumber = 11;

    /// <summary>Field number for the "groupExtraDataUpdate" field.</summary>
    public const int GroupExtraDataUpdateFieldNumber = 12;

    /// <summary>Field number for the "groupHeadUrlUpdate" field.</summary>
    public const int GroupHeadUrlUpdateFieldNumber = 13;

    /// <summary>Field number for the "groupInviteNeedUserAgree" field.</summary>
    public const int GroupInviteNeedUserAgreeFieldNumber = 14;

    /// <summary>Field number for the "groupId" field.</summary>
    public const int GroupIdFieldNumber = 1;

    /// <summary>
    /// Holds whichever oneof payload is active, or null; its runtime type must match
    /// groupSettingCase_, because every getter casts it after checking only the case.
    /// </summary>
    private object groupSetting_;
    /// <summary>Enum of possible cases for the "groupSetting" oneof.</summary>
    public enum GroupSettingOneofCase {
      /// <summary>
      /// None means no payload is set; every other value equals its field number, so Rename = 2
      /// pairs with wire tag 18 = 2*8+2.
      /// </summary>
      None = 0,
      Rename = 2,
      Desc = 3,
      JoinNeedPermission = 4,
      InvitePermission = 5,
      GroupMembersSilence = 6,
      GroupAdminTransfer = 7,
      SettingUpdateOnlyAdmin = 8,
      RemindAllOnlyAdmin = 9,
      BatchUpdate = 10,
      GroupMemberTempSilence = 11,
      GroupExtraDataUpdate = 12,
      GroupHeadUrlUpdate = 13,
      GroupInviteNeedUserAgree = 14,
    }
    /// <summary>
    /// Discriminator for groupSetting_, starting at None; it changes only through the payload
    /// setters, ClearGroupSetting, and parsing, which goes through those setters.
    /// </summary>
    private GroupSettingOneofCase groupSettingCase_ = GroupSettingOneofCase.None;

    /// <summary>
    /// Static parser used for ParseFrom-style calls and registered with the reflection metadata.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GroupSettingRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 because the reflection class registers exactly one message type for its file.
      get { return global::LanteRia.Im.Cloud.Message.GroupSettingRequestReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Interface implementation that forwards to the static descriptor, so instance and static
      // lookups agree.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingRequest(GroupSettingRequest other) : this() {
      groupId_ = other.groupId_;
      // When other's case is None, no branch runs and the copy keeps an empty oneof.
      switch (other.GroupSettingCase) {
        case GroupSettingOneofCase.Rename:
          Rename = other.Rename.Clone();
          break;
        case GroupSettingOneofCase.Desc:
          Desc = other.Desc.Clone();
          break;
        case GroupSettingOneofCase.JoinNeedPermission:
          JoinNeedPermission = other.JoinNeedPermission.Clone();
          break;
        case GroupSettingOneofCase.InvitePermission:
          InvitePermission = other.InvitePermission.Clone();
          break;
        case GroupSettingOneofCase.GroupMembersSilence:
          GroupMembersSilence = other.GroupMembersSilence.Clone();
          break;
        case GroupSettingOneofCase.GroupAdminTransfer:
          GroupAdminTransfer = other.GroupAdminTransfer.Clone();
          break;
        case GroupSettingOneofCase.SettingUpdateOnlyAdmin:
          SettingUpdateOnlyAdmin = other.SettingUpdateOnlyAdmin.Clone();
          break;
        case GroupSettingOneofCase.RemindAllOnlyAdmin:
          RemindAllOnlyAdmin = other.RemindAllOnlyAdmin.Clone();
          break;
        case GroupSettingOneofCase.BatchUpdate:
          BatchUpdate = other.BatchUpdate.Clone();
          break;
        case GroupSettingOneofCase.GroupMemberTempSilence:
          GroupMemberTempSilence = other.GroupMemberTempSilence.Clone();
          break;
        case GroupSettingOneofCase.GroupExtraDataUpdate:
          GroupExtraDataUpdate = other.GroupExtraDataUpdate.Clone();
          break;
        case GroupSettingOneofCase.GroupHeadUrlUpdate:
          GroupHeadUrlUpdate = other.GroupHeadUrlUpdate.Clone();
          break;
        case GroupSettingOneofCase.GroupInviteNeedUserAgree:
          GroupInviteNeedUserAgree = other.GroupInviteNeedUserAgree.Clone();
          break;
      }

      // Unknown fields are cloned as well, so later merges into either message leave the other
      // untouched.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingRequest Clone() {
      // Clone relies on the copy constructor for its deep-copy behaviour.
      return new GroupSettingRequest(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingRename Rename {
      // Returns null whenever another payload, or none, is active, even though groupSetting_ may
      // hold a different object.
      get { return groupSettingCase_ == GroupSettingOneofCase.Rename ? (GroupSettingRename) groupSetting_ : null; }
      set {
        // Assigning null clears the whole oneof, not only this member: with Desc active, Rename =
        // null sets the case to None and drops Desc.
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.Rename;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingDesc Desc {
      // Same pattern as Rename: the getter checks the case first, and the setter replaces the slot
      // and its case together.
      get { return groupSettingCase_ == GroupSettingOneofCase.Desc ? (GroupSettingDesc) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.Desc;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingJoinNeedPermission JoinNeedPermission {
      get { return groupSettingCase_ == GroupSettingOneofCase.JoinNeedPermission ? (GroupSettingJoinNeedPermission) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.JoinNeedPermission;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingInvitePermission InvitePermission {
      get { return groupSettingCase_ == GroupSettingOneofCase.InvitePermission ? (GroupSettingInvitePermission) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.InvitePermission;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingMemberSilence GroupMembersSilence {
      // The property name and its payload type name differ here, but the case value still equals
      // field number 6.
      get { return groupSettingCase_ == GroupSettingOneofCase.GroupMembersSilence ? (GroupSettingMemberSilence) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.GroupMembersSilence;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingAdminTransfer GroupAdminTransfer {
      get { return groupSettingCase_ == GroupSettingOneofCase.GroupAdminTransfer ? (GroupSettingAdminTransfer) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.GroupAdminTransfer;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingUpdateOnlyAdmin SettingUpdateOnlyAdmin {
      get { return groupSettingCase_ == GroupSettingOneofCase.SettingUpdateOnlyAdmin ? (GroupSettingUpdateOnlyAdmin) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.SettingUpdateOnlyAdmin;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingRemindAllOnlyAdmin RemindAllOnlyAdmin {
      get { return groupSettingCase_ == GroupSettingOneofCase.RemindAllOnlyAdmin ? (GroupSettingRemindAllOnlyAdmin) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.RemindAllOnlyAdmin;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingBatchUpdate BatchUpdate {
      get { return groupSettingCase_ == GroupSettingOneofCase.BatchUpdate ? (GroupSettingBatchUpdate) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.BatchUpdate;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingMemberTempSilence GroupMemberTempSilence {
      get { return groupSettingCase_ == GroupSettingOneofCase.GroupMemberTempSilence ? (GroupSettingMemberTempSilence) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.GroupMemberTempSilence;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupExtraDataUpdate GroupExtraDataUpdate {
      get { return groupSettingCase_ == GroupSettingOneofCase.GroupExtraDataUpdate ? (GroupExtraDataUpdate) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.GroupExtraDataUpdate;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupHeadUrlUpdate GroupHeadUrlUpdate {
      get { return groupSettingCase_ == GroupSettingOneofCase.GroupHeadUrlUpdate ? (GroupHeadUrlUpdate) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.GroupHeadUrlUpdate;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupInviteNeedUserAgree GroupInviteNeedUserAgree {
      // Last oneof member, field 14; the same null-clears-all rule applies to it.
      get { return groupSettingCase_ == GroupSettingOneofCase.GroupInviteNeedUserAgree ? (GroupInviteNeedUserAgree) groupSetting_ : null; }
      set {
        groupSetting_ = value;
        groupSettingCase_ = value == null ? GroupSettingOneofCase.None : GroupSettingOneofCase.GroupInviteNeedUserAgree;
      }
    }

    /// <summary>
    /// Never null: it starts empty and the setter rejects null; an empty id is treated as unset by
    /// writing, sizing, hashing and merging.
    /// </summary>
    private string groupId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string GroupId {
      get { return groupId_; }
      set {
        // CheckNotNull throws ArgumentNullException for null, so callers clear the id by assigning
        // an empty string instead.
        groupId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GroupSettingOneofCase GroupSettingCase {
      // Read-only view of the discriminator; tells callers which typed property is non-null.
      get { return groupSettingCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearGroupSetting() {
      // Resets the case and the slot together so the two can never disagree.
      groupSettingCase_ = GroupSettingOneofCase.None;
      groupSetting_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // Any argument that is not a GroupSettingRequest, including null, becomes null through the
      // cast and compares unequal.
      return Equals(other as GroupSettingRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GroupSettingRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each payload is compared through its getter, which yields null when that member is
      // inactive, so only the active payloads decide the result; different active cases fail at
      // the first mismatching member.
      if (!object.Equals(Rename, other.Rename)) return false;
      if (!object.Equals(Desc, other.Desc)) return false;
      if (!object.Equals(JoinNeedPermission, other.JoinNeedPermission)) return false;
      if (!object.Equals(InvitePermission, other.InvitePermission)) return false;
      if (!object.Equals(GroupMembersSilence, other.GroupMembersSilence)) return false;
      if (!object.Equals(GroupAdminTransfer, other.GroupAdminTransfer)) return false;
      if (!object.Equals(SettingUpdateOnlyAdmin, other.SettingUpdateOnlyAdmin)) return false;
      if (!object.Equals(RemindAllOnlyAdmin, other.RemindAllOnlyAdmin)) return false;
      if (!object.Equals(BatchUpdate, other.BatchUpdate)) return false;
      if (!object.Equals(GroupMemberTempSilence, other.GroupMemberTempSilence)) return false;
      if (!object.Equals(GroupExtraDataUpdate, other.GroupExtraDataUpdate)) return false;
      if (!object.Equals(GroupHeadUrlUpdate, other.GroupHeadUrlUpdate)) return false;
      if (!object.Equals(GroupInviteNeedUserAgree, other.GroupInviteNeedUserAgree)) return false;
      if (GroupId != other.GroupId) return false;
      if (GroupSettingCase != other.GroupSettingCase) return false;
      // The static object.Equals treats two null unknown-field sets as equal, so messages that
      // never saw an unknown tag still match.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the active payload's hash, a non-empty id, the case number and any
      // unknown fields, using the same parts Equals compares, so equal messages hash equally.
      int hash = 1;
      if (groupSettingCase_ == GroupSettingOneofCase.Rename) hash ^= Rename.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.Desc) hash ^= Desc.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.JoinNeedPermission) hash ^= JoinNeedPermission.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.InvitePermission) hash ^= InvitePermission.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.GroupMembersSilence) hash ^= GroupMembersSilence.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.GroupAdminTransfer) hash ^= GroupAdminTransfer.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.SettingUpdateOnlyAdmin) hash ^= SettingUpdateOnlyAdmin.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.RemindAllOnlyAdmin) hash ^= RemindAllOnlyAdmin.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.BatchUpdate) hash ^= BatchUpdate.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.GroupMemberTempSilence) hash ^= GroupMemberTempSilence.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.GroupExtraDataUpdate) hash ^= GroupExtraDataUpdate.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.GroupHeadUrlUpdate) hash ^= GroupHeadUrlUpdate.GetHashCode();
      if (groupSettingCase_ == GroupSettingOneofCase.GroupInviteNeedUserAgree) hash ^= GroupInviteNeedUserAgree.GetHashCode();
      // An empty id is skipped, consistent with its treatment as unset elsewhere.
      if (GroupId.Length != 0) hash ^= GroupId.GetHashCode();
      hash ^= (int) groupSettingCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON for diagnostics and debugging, not for wire exchange.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below, so the field order is decided
      // there.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Field 1 is written first, with tag 10 = 1*8+2 (length-delimited), and only when the id is
      // non-empty.
      if (GroupId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(GroupId);
      }
      // Each payload's tag is its field number times 8 plus wire type 2, so Rename gives 18 and
      // Desc gives 26; at most one of these blocks runs because each tests a different case.
      if (groupSettingCase_ == GroupSettingOneofCase.Rename) {
        output.WriteRawTag(18);
        output.WriteMessage(Rename);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.Desc) {
        output.WriteRawTag(26);
        output.WriteMessage(Desc);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.JoinNeedPermission) {
        output.WriteRawTag(34);
        output.WriteMessage(JoinNeedPermission);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.InvitePermission) {
        output.WriteRawTag(42);
        output.WriteMessage(InvitePermission);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupMembersSilence) {
        output.WriteRawTag(50);
        output.WriteMessage(GroupMembersSilence);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupAdminTransfer) {
        output.WriteRawTag(58);
        output.WriteMessage(GroupAdminTransfer);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.SettingUpdateOnlyAdmin) {
        output.WriteRawTag(66);
        output.WriteMessage(SettingUpdateOnlyAdmin);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.RemindAllOnlyAdmin) {
        output.WriteRawTag(74);
        output.WriteMessage(RemindAllOnlyAdmin);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.BatchUpdate) {
        output.WriteRawTag(82);
        output.WriteMessage(BatchUpdate);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupMemberTempSilence) {
        output.WriteRawTag(90);
        output.WriteMessage(GroupMemberTempSilence);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupExtraDataUpdate) {
        output.WriteRawTag(98);
        output.WriteMessage(GroupExtraDataUpdate);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupHeadUrlUpdate) {
        output.WriteRawTag(106);
        output.WriteMessage(GroupHeadUrlUpdate);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupInviteNeedUserAgree) {
        output.WriteRawTag(114);
        output.WriteMessage(GroupInviteNeedUserAgree);
      }
      // Unknown fields are appended last, after all known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Every tag here is under 128 and fits in one varint byte, which is why each present field
      // adds 1 plus the size of its length-prefixed body.
      int size = 0;
      if (groupSettingCase_ == GroupSettingOneofCase.Rename) {
        // Payloads are summed before the id, unlike the write order; the total is the same because
        // size does not depend on order.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Rename);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.Desc) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Desc);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.JoinNeedPermission) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(JoinNeedPermission);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.InvitePermission) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(InvitePermission);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupMembersSilence) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GroupMembersSilence);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupAdminTransfer) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GroupAdminTransfer);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.SettingUpdateOnlyAdmin) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SettingUpdateOnlyAdmin);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.RemindAllOnlyAdmin) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RemindAllOnlyAdmin);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.BatchUpdate) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BatchUpdate);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupMemberTempSilence) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GroupMemberTempSilence);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupExtraDataUpdate) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GroupExtraDataUpdate);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupHeadUrlUpdate) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GroupHeadUrlUpdate);
      }
      if (groupSettingCase_ == GroupSettingOneofCase.GroupInviteNeedUserAgree) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GroupInviteNeedUserAgree);
      }
      if (GroupId.Length != 0) {
        // ComputeStringSize covers the length prefix plus the UTF-8 bytes, so an id "ab" costs 1 +
        // 1 + 2 = 4 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(GroupId);
      }
      if (_unknownFields != null) {
        // Unknown fields add their own encoded size, matching what InternalWriteTo appends.
        size += _unknownFields.CalculateSize();
      }
      // This total must equal the bytes InternalWriteTo emits for the same state, so both methods
      // need to change together.
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GroupSettingRequest other) {
      // Merging from null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // A non-empty id in other overwrites this one, and an empty id leaves it unchanged, so
      // merging cannot blank the id.
      if (other.GroupId.Length != 0) {
        GroupId = other.GroupId;
      }
      // If this already holds the same case, other's payload is merged into it; if this holds a
      // different case, the getter below returns null, so a new instance replaces the old payload.
      // For example, this holding Desc and other holding Rename ends with a fresh Rename and no
      // Desc.
      switch (other.GroupSettingCase) {
        case GroupSettingOneofCase.Rename:
          // Null here means either no payload or a different one; assigning the new instance also
          // switches the case to Rename.
          if (Rename == null) {
            Rename = new global::LanteRia.Im.Cloud.Message.GroupSettingRename();
          }
          Rename.MergeFrom(other.Rename);
          break;
        case GroupSettingOneofCase.Desc:
          if (Desc == null) {
            Desc = new global::LanteRia.Im.Cloud.Message.GroupSettingDesc();
          }
          Desc.MergeFrom(other.Desc);
          break;
        case GroupSettingOneofCase.JoinNeedPermission:
          if (JoinNeedPermission == null) {
            JoinNeedPermission = new global::LanteRia.Im.Cloud.Message.GroupSettingJoinNeedPermission();
          }
          JoinNeedPermission.MergeFrom(other.JoinNeedPermission);
          break;
        case GroupSettingOneofCase.InvitePermission:
          if (InvitePermission == null) {
            InvitePermission = new global::LanteRia.Im.Cloud.Message.GroupSettingInvitePermission();
          }
          InvitePermission.MergeFrom(other.InvitePermission);
          break;
        case GroupSettingOneofCase.GroupMembersSilence:
          if (GroupMembersSilence == null) {
            GroupMembersSilence = new global::LanteRia.Im.Cloud.Message.GroupSettingMemberSilence();
          }
          GroupMembersSilence.MergeFrom(other.GroupMembersSilence);
          break;
        case GroupSettingOneofCase.GroupAdminTransfer:
          if (GroupAdminTransfer == null) {
            GroupAdminTransfer = new global::LanteRia.Im.Cloud.Message.GroupSettingAdminTransfer();
          }
          GroupAdminTransfer.MergeFrom(other.GroupAdminTransfer);
          break;
        case GroupSettingOneofCase.SettingUpdateOnlyAdmin:
          if (SettingUpdateOnlyAdmin == null) {
            SettingUpdateOnlyAdmin = new global::LanteRia.Im.Cloud.Message.GroupSettingUpdateOnlyAdmin();
          }
          SettingUpdateOnlyAdmin.MergeFrom(other.SettingUpdateOnlyAdmin);
          break;
        case GroupSettingOneofCase.RemindAllOnlyAdmin:
          if (RemindAllOnlyAdmin == null) {
            RemindAllOnlyAdmin = new global::LanteRia.Im.Cloud.Message.GroupSettingRemindAllOnlyAdmin();
          }
          RemindAllOnlyAdmin.MergeFrom(other.RemindAllOnlyAdmin);
          break;
        case GroupSettingOneofCase.BatchUpdate:
          if (BatchUpdate == null) {
            BatchUpdate = new global::LanteRia.Im.Cloud.Message.GroupSettingBatchUpdate();
          }
          BatchUpdate.MergeFrom(other.BatchUpdate);
          break;
        case GroupSettingOneofCase.GroupMemberTempSilence:
          if (GroupMemberTempSilence == null) {
            GroupMemberTempSilence = new global::LanteRia.Im.Cloud.Message.GroupSettingMemberTempSilence();
          }
          GroupMemberTempSilence.MergeFrom(other.GroupMemberTempSilence);
          break;
        case GroupSettingOneofCase.GroupExtraDataUpdate:
          if (GroupExtraDataUpdate == null) {
            GroupExtraDataUpdate = new global::LanteRia.Im.Cloud.Message.GroupExtraDataUpdate();
          }
          GroupExtraDataUpdate.MergeFrom(other.GroupExtraDataUpdate);
          break;
        case GroupSettingOneofCase.GroupHeadUrlUpdate:
          if (GroupHeadUrlUpdate == null) {
            GroupHeadUrlUpdate = new global::LanteRia.Im.Cloud.Message.GroupHeadUrlUpdate();
          }
          GroupHeadUrlUpdate.MergeFrom(other.GroupHeadUrlUpdate);
          break;
        case GroupSettingOneofCase.GroupInviteNeedUserAgree:
          if (GroupInviteNeedUserAgree == null) {
            GroupInviteNeedUserAgree = new global::LanteRia.Im.Cloud.Message.GroupInviteNeedUserAgree();
          }
          GroupInviteNeedUserAgree.MergeFrom(other.GroupInviteNeedUserAgree);
          break;
      }

      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage calls back into InternalMergeFrom, so parsing merges into the current state
      // instead of resetting it.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      // Reads tags until ReadTag returns 0, which marks the end of the input or the current length
      // limit.
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unmatched tags, including a known field number with an unexpected wire type, are
            // kept instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If the id appears more than once, the last value read wins.
            GroupId = input.ReadString();
            break;
          }
          case 18: {
            // When Rename is already active, the existing payload is merged into the new builder
            // first, so repeated occurrences of field 2 combine. When another case is active, the
            // builder starts empty and the earlier payload is discarded.
            global::LanteRia.Im.Cloud.Message.GroupSettingRename subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingRename();
            if (groupSettingCase_ == GroupSettingOneofCase.Rename) {
              subBuilder.MergeFrom(Rename);
            }
            // Reads the length-prefixed body into the builder; a malformed or truncated body makes
            // the library throw before any assignment happens.
            input.ReadMessage(subBuilder);
            // Assigning through the setter also switches the case to Rename.
            Rename = subBuilder;
            break;
          }
          case 26: {
            global::LanteRia.Im.Cloud.Message.GroupSettingDesc subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingDesc();
            if (groupSettingCase_ == GroupSettingOneofCase.Desc) {
              subBuilder.MergeFrom(Desc);
            }
            input.ReadMessage(subBuilder);
            Desc = subBuilder;
            break;
          }
          // Same read-merge-assign pattern for field 4, tag 34 = 4*8+2.
          case 34: {
            global::LanteRia.Im.Cloud.Message.GroupSettingJoinNeedPermission subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingJoinNeedPermission();
            if (groupSettingCase_ == GroupSettingOneofCase.JoinNeedPermission) {
              subBuilder.MergeFrom(JoinNeedPermission);
            }
            input.ReadMessage(subBuilder);
            JoinNeedPermission = subBuilder;
            break;
          }
          case 42: {
            global::LanteRia.Im.Cloud.Message.GroupSettingInvitePermission subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingInvitePermission();
            if (groupSettingCase_ == GroupSettingOneofCase.InvitePermission) {
              subBuilder.MergeFrom(InvitePermission);
            }
            input.ReadMessage(subBuilder);
            InvitePermission = subBuilder;
            break;
          }
          case 50: {
            global::LanteRia.Im.Cloud.Message.GroupSettingMemberSilence subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingMemberSilence();
            if (groupSettingCase_ == GroupSettingOneofCase.GroupMembersSilence) {
              subBuilder.MergeFrom(GroupMembersSilence);
            }
            input.ReadMessage(subBuilder);
            GroupMembersSilence = subBuilder;
            break;
          }
          case 58: {
            global::LanteRia.Im.Cloud.Message.GroupSettingAdminTransfer subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingAdminTransfer();
            if (groupSettingCase_ == GroupSettingOneofCase.GroupAdminTransfer) {
              subBuilder.MergeFrom(GroupAdminTransfer);
            }
            input.ReadMessage(subBuilder);
            GroupAdminTransfer = subBuilder;
            break;
          }
          case 66: {
            global::LanteRia.Im.Cloud.Message.GroupSettingUpdateOnlyAdmin subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingUpdateOnlyAdmin();
            if (groupSettingCase_ == GroupSettingOneofCase.SettingUpdateOnlyAdmin) {
              subBuilder.MergeFrom(SettingUpdateOnlyAdmin);
            }
            input.ReadMessage(subBuilder);
            SettingUpdateOnlyAdmin = subBuilder;
            break;
          }
          case 74: {
            global::LanteRia.Im.Cloud.Message.GroupSettingRemindAllOnlyAdmin subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingRemindAllOnlyAdmin();
            if (groupSettingCase_ == GroupSettingOneofCase.RemindAllOnlyAdmin) {
              subBuilder.MergeFrom(RemindAllOnlyAdmin);
            }
            input.ReadMessage(subBuilder);
            RemindAllOnlyAdmin = subBuilder;
            break;
          }
          // Field 10, tag 82 = 10*8+2; a batch payload follows the same rule that only the last
          // active case survives.
          case 82: {
            global::LanteRia.Im.Cloud.Message.GroupSettingBatchUpdate subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingBatchUpdate();
            if (groupSettingCase_ == GroupSettingOneofCase.BatchUpdate) {
              subBuilder.MergeFrom(BatchUpdate);
            }
            input.ReadMessage(subBuilder);
            BatchUpdate = subBuilder;
            break;
          }
          case 90: {
            global::LanteRia.Im.Cloud.Message.GroupSettingMemberTempSilence subBuilder = new global::LanteRia.Im.Cloud.Message.GroupSettingMemberTempSilence();
            if (groupSettingCase_ == GroupSettingOneofCase.GroupMemberTempSilence) {
              subBuilder.MergeFrom(GroupMemberTempSilence);
            }
            input.ReadMessage(subBuilder);
            GroupMemberTempSilence = subBuilder;
            break;
          }
          case 98: {
            global::LanteRia.Im.Cloud.Message.GroupExtraDataUpdate subBuilder = new global::LanteRia.Im.Cloud.Message.GroupExtraDataUpdate();
            if (groupSettingCase_ == GroupSettingOneofCase.GroupExtraDataUpdate) {
              subBuilder.MergeFrom(GroupExtraDataUpdate);
            }
            input.ReadMessage(subBuilder);
            GroupExtraDataUpdate = subBuilder;
            break;
          }
          case 106: {
            global::LanteRia.Im.Cloud.Message.GroupHeadUrlUpdate subBuilder = new global::LanteRia.Im.Cloud.Message.GroupHeadUrlUpdate();
            if (groupSettingCase_ == GroupSettingOneofCase.GroupHeadUrlUpdate) {
              subBuilder.MergeFrom(GroupHeadUrlUpdate);
            }
            input.ReadMessage(subBuilder);
            GroupHeadUrlUpdate = subBuilder;
            break;
          }
          // Highest tag handled, 114 = 14*8+2; anything above it falls to the default branch.
          case 114: {
            global::LanteRia.Im.Cloud.Message.GroupInviteNeedUserAgree subBuilder = new global::LanteRia.Im.Cloud.Message.GroupInviteNeedUserAgree();
            if (groupSettingCase_ == GroupSettingOneofCase.GroupInviteNeedUserAgree) {
              subBuilder.MergeFrom(GroupInviteNeedUserAgree);
            }
            input.ReadMessage(subBuilder);
            GroupInviteNeedUserAgree = subBuilder;
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
