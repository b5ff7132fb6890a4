/*
 * Builds the protobuf file descriptor for VoiceCallEventPush.proto once and exposes it through
 * Descriptor. The static constructor decodes the embedded Base64 descriptor bytes and links them
 * to the descriptors of the nine imported files: User plus eight voice call event files. It also
 * registers the VoiceCallEventPush message with its parser, ten property names and the
 * VoiceCallEvent oneof. Reading Descriptor first triggers that constructor, which in turn
 * initializes each dependency's reflection class.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace LanteRia.Im.Cloud.Voice.Call {

  /// <summary>Holder for reflection information generated from VoiceCallEventPush.proto</summary>
  public static class VoiceCallEventPushReflection {

    #region Descriptor
    /// <summary>File descriptor for VoiceCallEventPush.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor has already run by the time this getter executes; if construction
      // threw, reading this raises TypeInitializationException instead of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, and never changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this once per application domain, before the first static member access, and
    /// serializes that run across threads.
    /// </summary>
    static VoiceCallEventPushReflection() {
      // The string chunks are joined in order before decoding into the serialized descriptor
      // bytes, so no chunk may be reordered or edited separately.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChhWb2ljZUNhbGxFdmVudFB1c2gucHJvdG8SHkFjRnVuRGFubXUuSW0uQ2xv",
            "dWQuVm9pY2UuQ2FsbBoKVXNlci5wcm90bxocVm9pY2VDYWxsQWNjZXB0ZWRF",
            "dmVudC5wcm90bxokVm9pY2VDYWxsQWxyZWFkeVByb2Nlc3NlZEV2ZW50LnBy",
            "b3RvGh1Wb2ljZUNhbGxDYW5jZWxsZWRFdmVudC5wcm90bxoaVm9pY2VDYWxs",
            "Q2xvc2VkRXZlbnQucHJvdG8aIFZvaWNlQ2FsbERldGFpbFVwZGF0ZUV2ZW50",
            "LnByb3RvGhxWb2ljZUNhbGxSZWplY3RlZEV2ZW50LnByb3RvGhtWb2ljZUNh",
            "bGxSZXF1ZXN0RXZlbnQucHJvdG8aG1ZvaWNlQ2FsbFRpbWVvdXRFdmVudC5w",
            "cm90byL9BQoSVm9pY2VDYWxsRXZlbnRQdXNoEk0KDHJlcXVlc3RFdmVudBgU",
            "IAEoCzI1LkFjRnVuRGFubXUuSW0uQ2xvdWQuVm9pY2UuQ2FsbC5Wb2ljZUNh",
            "bGxSZXF1ZXN0RXZlbnRIABJPCg1hY2NlcHRlZEV2ZW50GBUgASgLMjYuQWNG",
            "dW5EYW5tdS5JbS5DbG91ZC5Wb2ljZS5DYWxsLlZvaWNlQ2FsbEFjY2VwdGVk",
            "RXZlbnRIABJPCg1yZWplY3RlZEV2ZW50GBYgASgLMjYuQWNGdW5EYW5tdS5J",
            "bS5DbG91ZC5Wb2ljZS5DYWxsLlZvaWNlQ2FsbFJlamVjdGVkRXZlbnRIABJL",
            "CgtjbG9zZWRFdmVudBgXIAEoCzI0LkFjRnVuRGFubXUuSW0uQ2xvdWQuVm9p",
            "Y2UuQ2FsbC5Wb2ljZUNhbGxDbG9zZWRFdmVudEgAElEKDmNhbmNlbGxlZEV2",
            "ZW50GBggASgLMjcuQWNGdW5EYW5tdS5JbS5DbG91ZC5Wb2ljZS5DYWxsLlZv",
            "aWNlQ2FsbENhbmNlbGxlZEV2ZW50SAASXwoVYWxyZWFkeVByb2Nlc3NlZEV2",
            "ZW50GBkgASgLMj4uQWNGdW5EYW5tdS5JbS5DbG91ZC5Wb2ljZS5DYWxsLlZv",
            "aWNlQ2FsbEFscmVhZHlQcm9jZXNzZWRFdmVudEgAEk0KDHRpbWVvdXRFdmVu",
            "dBgaIAEoCzI1LkFjRnVuRGFubXUuSW0uQ2xvdWQuVm9pY2UuQ2FsbC5Wb2lj",
            "ZUNhbGxUaW1lb3V0RXZlbnRIABJXChFkZXRhaWxVcGRhdGVFdmVudBgbIAEo",
            "CzI6LkFjRnVuRGFubXUuSW0uQ2xvdWQuVm9pY2UuQ2FsbC5Wb2ljZUNhbGxE",
            "ZXRhaWxVcGRhdGVFdmVudEgAEg4KBnJvb21JZBgBIAEoCRIrCghvcGVyYXRv",
            "chgCIAEoCzIZLkFjRnVuRGFubXUuSW0uQmFzaWMuVXNlckIQCg52b2ljZUNh",
            "bGxFdmVudGIGcHJvdG8z"));
      // Reading each dependency's Descriptor resolves the imported message types and runs their
      // static constructors first. The single GeneratedClrTypeInfo binds VoiceCallEventPush to its
      // CLR type and parser. Its property-name array must follow the message's field order, and
      // the oneof array names the VoiceCallEvent case group. The null arguments mean no file-level
      // enums or extensions are registered.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::LanteRia.Im.Basic.UserReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAcceptedEventReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallAlreadyProcessedEventReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallCancelledEventReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallClosedEventReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallDetailUpdateEventReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRejectedEventReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallRequestEventReflection.Descriptor, global::LanteRia.Im.Cloud.Voice.Call.VoiceCallTimeoutEventReflection.Descriptor },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::LanteRia.Im.Cloud.Voice.Call.VoiceCallEventPush), global::LanteRia.Im.Cloud.Voice.Call.VoiceCallEventPush.Parser, new[]{ "RequestEvent", "AcceptedEvent", "RejectedEvent", "ClosedEvent", "CancelledEvent", "AlreadyProcessedEvent", "TimeoutEvent", "DetailUpdateEvent", "RoomId", "Operator" }, new[]{ "VoiceCallEvent" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
