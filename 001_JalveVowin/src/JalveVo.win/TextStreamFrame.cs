using System;
using System.Text;

namespace JalveVo.win
{
    /// <summary>
    /// Represents a frame of textual data that can be "streamed" from a transmission source.
    /// </summary>
    public class TextStreamFrame
    {
        /// <summary>
        /// The data associated with this stream frame.
        /// </summary>
        public ReadOnlyMemory<byte> Data { get; internal set; }

        /// <summary>
        /// Returns the string representation of this frame's Data.
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            // Uses UTF-8 by default.
            return GetText(Encoding.UTF8);
        }

        /// <summary>
        /// Returns the string representation of this frame's Data using the specified character encoding.
        /// </summary>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public string GetText(Encoding encoding)
        {
            // Decodes the whole span on each call. For frames from TextStreamDecoder, read the
            // text before the next Decode call reuses the memory.
            return encoding.GetString(Data.Span);
        }
    }
}
