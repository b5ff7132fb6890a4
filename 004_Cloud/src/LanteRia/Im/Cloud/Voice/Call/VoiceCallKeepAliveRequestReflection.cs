/*
 * Builds the protobuf file descriptor for the keep-alive request message once per process, from
 * serialized descriptor bytes embedded in the class, and exposes it through Descriptor. The
 * descriptor has no dependencies and maps one message type, with a single RoomId property.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace LanteRia.Im.Cloud.Voice.Call {

  /// <summary>Holder for reflection information generated from Cloud/Voice/Call/VoiceCallKeepAliveRequest.proto</summary>
  public static class VoiceCallKeepAliveRequestReflection {

    #region Descriptor
    /// <summary>File descriptor for Cloud/Voice/Call/VoiceCallKeepAliveRequest.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Set once by the static constructor, before any code can read Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs on first use of the class. It turns the Base64 text into descriptor bytes and links
    /// them to the message type and its parser.
    /// </summary>
    static VoiceCallKeepAliveRequestReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch9Wb2ljZUNhbGxLZWVwQWxpdmVSZXF1ZXN0LnByb3RvEh5BY0Z1bkRhbm11",
            "LkltLkNsb3VkLlZvaWNlLkNhbGwiKwoZVm9pY2VDYWxsS2VlcEFsaXZlUmVx",
            "dWVzdBIOCgZyb29tSWQYASABKAliBnByb3RvMw=="));
      // The empty dependency array means the file imports no other descriptors.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::LanteRia.Im.Cloud.Voice.Call.VoiceCallKeepAliveRequest), global::LanteRia.Im.Cloud.Voice.Call.VoiceCallKeepAliveRequest.Parser, new[]{ "RoomId" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
