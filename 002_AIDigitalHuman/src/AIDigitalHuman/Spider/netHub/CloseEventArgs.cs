using System;

namespace FendaTo.Spider.netHub
{
    /// <summary>
    /// Holds a close code and an optional reason. The raw ushort is kept, so codes outside
    /// CloseStatusCode are preserved.
    /// </summary>
    internal class CloseEventArgs : EventArgs
    {
        internal CloseEventArgs()
        {
        }

        /// <summary>
        /// The overloads that take only a code leave Reason null.
        /// </summary>
        internal CloseEventArgs(ushort code) : this(code, null)
        {
        }

        internal CloseEventArgs(CloseStatusCode code) : this((ushort)code, null)
        {
        }

        internal CloseEventArgs(CloseStatusCode code, string reason) : this((ushort)code, reason)
        {
        }

        internal CloseEventArgs(ushort code, string reason)
        {
            Code = code;
            Reason = reason;
        }

        //
        // 摘要:
        //     Gets the status code indicating the reason for the close.
        //
        // 值:
        //     A value of the System.UInt16 indicating the status code.
        public ushort Code { get; private set; }

        //
        // 摘要:
        //     Gets the reason for the close.
        //
        // 值:
        //     A value of the string.
        public string Reason { get; private set; }

        //
        // 摘要:
        //     Gets a value indicating whether the connection has been closed cleanly.
        //
        // 值:
        //     true if the connection has been closed cleanly; otherwise, false.
        public bool WasClean { get; internal set; }

        //
        // 摘要:
        //     Gets the status code for the close.
        //
        // 值:
        //     One of the CloseStatusCode enum values indicating the
        //     status code.
        public CloseStatusCode StatusCode
        {
            get
            {
                // Codes that CloseStatusCode does not name read back as Unknown, while Code still
                // holds the raw value. For example, 4000 gives Unknown and Code stays 4000.
                if (Enum.IsDefined(typeof(CloseStatusCode), Code))
                {
                    return (CloseStatusCode)Code;
                }

                return CloseStatusCode.Unknown;
            }
        }
    }
}
