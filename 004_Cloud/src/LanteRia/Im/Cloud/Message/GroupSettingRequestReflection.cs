/*
 * Builds the schema descriptor for the request message once and exposes it through a static
 * property. The static constructor decodes the embedded base64 descriptor bytes and links them
 * against the descriptors of the thirteen payload types the schema imports. It then binds the
 * message to the CLR type GroupSettingRequest, its parser, the positional list of property names
 * and the oneof name, which is what lets reflection-based tools such as JSON formatting find
 * GroupSettingCase. GroupSettingRequest.Descriptor reads MessageTypes[0] from the result.
 */
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace LanteRia.Im.Cloud.Message {

  /// <summary>Holder for reflection information generated from GroupSettingRequest.proto</summary>
  public static class GroupSettingRequestReflection {

    #region Descriptor
    /// <summary>
    /// Assigned only inside the static constructor, which the runtime finishes before Descriptor
    /// can be read, so callers never see null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// The runtime runs this once per process before first use; reading each imported Reflection
    /// class's Descriptor triggers that class's own static constructor first.
    /// </summary>
    static GroupSettingRequestReflection() {
      // The string pieces are joined and decoded; malformed text would make FromBase64String
      // throw, which surfaces as a type initialisation failure.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChlHcm91cFNldHRpbmdSZXF1ZXN0LnByb3RvEhtBY0Z1bkRhbm11LkltLkNs",
            "b3VkLk1lc3NhZ2UaGkdyb3VwRXh0cmFEYXRhVXBkYXRlLnByb3RvGhhHcm91",
            "cEhlYWRVcmxVcGRhdGUucHJvdG8aHkdyb3VwSW52aXRlTmVlZFVzZXJBZ3Jl",
            "ZS5wcm90bxofR3JvdXBTZXR0aW5nQWRtaW5UcmFuc2Zlci5wcm90bxodR3Jv",
            "dXBTZXR0aW5nQmF0Y2hVcGRhdGUucHJvdG8aFkdyb3VwU2V0dGluZ0Rlc2Mu",
            "cHJvdG8aIkdyb3VwU2V0dGluZ0ludml0ZVBlcm1pc3Npb24ucHJvdG8aJEdy",
            "b3VwU2V0dGluZ0pvaW5OZWVkUGVybWlzc2lvbi5wcm90bxofR3JvdXBTZXR0",
            "aW5nTWVtYmVyU2lsZW5jZS5wcm90bxojR3JvdXBTZXR0aW5nTWVtYmVyVGVt",
            "cFNpbGVuY2UucHJvdG8aJEdyb3VwU2V0dGluZ1JlbWluZEFsbE9ubHlBZG1p",
            "bi5wcm90bxoYR3JvdXBTZXR0aW5nUmVuYW1lLnByb3RvGiFHcm91cFNldHRp",
            "bmdVcGRhdGVPbmx5QWRtaW4ucHJvdG8i9ggKE0dyb3VwU2V0dGluZ1JlcXVl",
            "c3QSQQoGcmVuYW1lGAIgASgLMi8uQWNGdW5EYW5tdS5JbS5DbG91ZC5NZXNz",
            "YWdlLkdyb3VwU2V0dGluZ1JlbmFtZUgAEj0KBGRlc2MYAyABKAsyLS5BY0Z1",
            "bkRhbm11LkltLkNsb3VkLk1lc3NhZ2UuR3JvdXBTZXR0aW5nRGVzY0gAElkK",
            "EmpvaW5OZWVkUGVybWlzc2lvbhgEIAEoCzI7LkFjRnVuRGFubXUuSW0uQ2xv",
            "dWQuTWVzc2FnZS5Hcm91cFNldHRpbmdKb2luTmVlZFBlcm1pc3Npb25IABJV",
            "ChBpbnZpdGVQZXJtaXNzaW9uGAUgASgLMjkuQWNGdW5EYW5tdS5JbS5DbG91",
            "ZC5NZXNzYWdlLkdyb3VwU2V0dGluZ0ludml0ZVBlcm1pc3Npb25IABJVChNn",
            "cm91cE1lbWJlcnNTaWxlbmNlGAYgASgLMjYuQWNGdW5EYW5tdS5JbS5DbG91",
            "ZC5NZXNzYWdlLkdyb3VwU2V0dGluZ01lbWJlclNpbGVuY2VIABJUChJncm91",
            "cEFkbWluVHJhbnNmZXIYByABKAsyNi5BY0Z1bkRhbm11LkltLkNsb3VkLk1l",
            "c3NhZ2UuR3JvdXBTZXR0aW5nQWRtaW5UcmFuc2ZlckgAEloKFnNldHRpbmdV",
            "cGRhdGVPbmx5QWRtaW4YCCABKAsyOC5BY0Z1bkRhbm11LkltLkNsb3VkLk1l",
            "c3NhZ2UuR3JvdXBTZXR0aW5nVXBkYXRlT25seUFkbWluSAASWQoScmVtaW5k",
            "QWxsT25seUFkbWluGAkgASgLMjsuQWNGdW5EYW5tdS5JbS5DbG91ZC5NZXNz",
            "YWdlLkdyb3VwU2V0dGluZ1JlbWluZEFsbE9ubHlBZG1pbkgAEksKC2JhdGNo",
            "VXBkYXRlGAogASgLMjQuQWNGdW5EYW5tdS5JbS5DbG91ZC5NZXNzYWdlLkdy",
            "b3VwU2V0dGluZ0JhdGNoVXBkYXRlSAASXAoWZ3JvdXBNZW1iZXJUZW1wU2ls",
            "ZW5jZRgLIAEoCzI6LkFjRnVuRGFubXUuSW0uQ2xvdWQuTWVzc2FnZS5Hcm91",
            "cFNldHRpbmdNZW1iZXJUZW1wU2lsZW5jZUgAElEKFGdyb3VwRXh0cmFEYXRh",
            "VXBkYXRlGAwgASgLMjEuQWNGdW5EYW5tdS5JbS5DbG91ZC5NZXNzYWdlLkdy",
            "b3VwRXh0cmFEYXRhVXBkYXRlSAASTQoSZ3JvdXBIZWFkVXJsVXBkYXRlGA0g",
            "ASgLMi8uQWNGdW5EYW5tdS5JbS5DbG91ZC5NZXNzYWdlLkdyb3VwSGVhZFVy",
            "bFVwZGF0ZUgAElkKGGdyb3VwSW52aXRlTmVlZFVzZXJBZ3JlZRgOIAEoCzI1",
            "LkFjRnVuRGFubXUuSW0uQ2xvdWQuTWVzc2FnZS5Hcm91cEludml0ZU5lZWRV",
            "c2VyQWdyZWVIABIPCgdncm91cElkGAEgASgJQg4KDEdyb3VwU2V0dGluZ2IG",
            "cHJvdG8z"));
      // The dependency array supplies the imported schemas, and the property-name list is matched
      // to the message's fields by position, with "GroupSetting" naming the oneof behind
      // GroupSettingCase. Reordering these names without matching the schema would mislink
      // reflection.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::LanteRia.Im.Cloud.Message.GroupExtraDataUpdateReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupHeadUrlUpdateReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupInviteNeedUserAgreeReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingAdminTransferReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingBatchUpdateReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingDescReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingInvitePermissionReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingJoinNeedPermissionReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingMemberSilenceReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingMemberTempSilenceReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingRemindAllOnlyAdminReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingRenameReflection.Descriptor, global::LanteRia.Im.Cloud.Message.GroupSettingUpdateOnlyAdminReflection.Descriptor },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::LanteRia.Im.Cloud.Message.GroupSettingRequest), global::LanteRia.Im.Cloud.Message.GroupSettingRequest.Parser, new[]{ "Rename", "Desc", "JoinNeedPermission", "InvitePermission", "GroupMembersSilence", "GroupAdminTransfer", "SettingUpdateOnlyAdmin", "RemindAllOnlyAdmin", "BatchUpdate", "GroupMemberTempSilence", "GroupExtraDataUpdate", "GroupHeadUrlUpdate", "GroupInviteNeedUserAgree", "GroupId" }, new[]{ "GroupSetting" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
