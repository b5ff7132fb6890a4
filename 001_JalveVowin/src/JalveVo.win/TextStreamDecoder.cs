/*
 * Splits bytes that arrive in pieces into frames, where a frame is complete once the gathered data
 * ends in the byte 0xFF. Decode is called once per incoming chunk and yields zero or more
 * TextStreamFrame objects. Bytes that do not yet end in 0xFF are held in the buffer field and
 * bufferLength until a later call completes them. One instance must therefore receive the chunks
 * of a single stream, in order.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using JalveVo.win.Utils;
using Titanium.Web.Proxy.StreamExtended.BufferPool;

namespace JalveVo.win
{
    public class TextStreamDecoder
    {

        private byte[] buffer;
        private long bufferLength;
        private const byte ByteCr = 13;
        private const byte ByteLf = 10;
        private static ReadOnlySpan<char> EventField => new[] { 'e', 'v', 'e', 'n', 't' };
        private static ReadOnlySpan<char> DataField => new[] { 'd', 'a', 't', 'a' };

        /// <summary>
        /// The holding array starts at the pool's BufferSize, and CopyToBuffer grows it when more
        /// room is needed.
        /// </summary>
        internal TextStreamDecoder(IBufferPool bufferPool)
        {
            buffer = new byte[bufferPool.BufferSize];
        }

        /// <summary>
        /// Decompress gzip stream.
        /// </summary>
        /// <param name="compressedData"></param>
        /// <returns></returns>
        private static string DecompressGZipStream(byte[] compressedData)
        {
            // Each 4096-byte piece is logged as UTF-8 as it is read, and the read that returns 0
            // bytes ends the loop. The returned string decodes all collected bytes at once.
            using (var compressedStream = new MemoryStream(compressedData))
            using (var gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress))
            using (var resultStream = new MemoryStream())
            {
                byte[] buffer = new byte[4096]; // 分块读取
                int bytesRead;

                // 读取部分解压并处理
                do
                {
                    bytesRead = gzipStream.Read(buffer, 0, buffer.Length);
                    resultStream.Write(buffer, 0, bytesRead);
                    string partialContent = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                    FPLogger.WriteToConsole("部分解压后的数据: " + partialContent, ConsoleColor.White);
                }
                while (bytesRead > 0);

                // 返回整个解压后的数据
                return Encoding.UTF8.GetString(resultStream.ToArray());
            }
        }


        /// <summary>
        /// Process every new bunch of servcer-sent event data.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public IEnumerable<TextStreamFrame> Decode(byte[] data, int offset, int count)
        {
            // Example: a first call with bytes A B holds nothing, finds no trailing 0xFF and
            // stores A B, leaving bufferLength at 2. The next call with C 0xFF appends to get A B
            // C 0xFF, yields that as one frame and resets bufferLength to 0.
            Memory<byte> buffer = data.AsMemory(offset, count);
            var copied = false;
            if (bufferLength > 0)
            {
                buffer = CopyToBuffer(buffer);
                copied = true;
            }

            while (IsDataEnough(buffer.Span))
            {
                // The frame covers everything gathered so far. When earlier bytes were held, it is
                // a view over this decoder's own array, which later calls write into again, so
                // read its data before calling Decode again.
                var frameData = buffer.Slice(0, buffer.Length);
                yield return new TextStreamFrame { Data = frameData };

                buffer = buffer.Slice(buffer.Length);
            }

            if (!copied && buffer.Length > 0)
            {
                CopyToBuffer(buffer);
            }

            if (copied)
            {
                if (buffer.Length == 0)
                {
                    bufferLength = 0;
                }
                else
                {
                    buffer.CopyTo(this.buffer);
                    bufferLength = buffer.Length;
                }
            }
        }
        private Memory<byte> CopyToBuffer(ReadOnlyMemory<byte> data)
        {
            var length = bufferLength + data.Length;
            if (length > buffer.Length)
            {
                // Growth at least doubles the array; for example, 4000 held bytes plus 200 new
                // ones in a 4096-byte array resize it to 8192.
                Array.Resize(ref buffer, (int)Math.Max(length, buffer.Length * 2));
            }
            data.CopyTo(buffer.AsMemory((int)bufferLength));
            bufferLength += data.Length;
            return buffer.AsMemory(0, (int)bufferLength);
        }

        private static bool IsDataEnough(ReadOnlySpan<byte> data)
        {
            if (data.Length < 1)
            {
                return false;
            }
            //?是每个评论包的结尾
            bool isEnd=data.Length > 0 && data[data.Length-1] == 0xFF;
            return isEnd;
        }



        /// <summary>
        /// Returns the position of the first CR or LF across all segments, or the end of the
        /// sequence when neither occurs.
        /// </summary>
        private static SequencePosition FindLineEnd(in ReadOnlySequence<byte> buffer)
        {
            var line = buffer.Start;
            var currentPosition = line;
            while (buffer.TryGet(ref line, out var memory))
            {
                var index = memory.Span.IndexOfAny(ByteCr, ByteLf);
                if (index != -1)
                {
                    return buffer.GetPosition(index, currentPosition);
                }

                currentPosition = line;
            }

            return buffer.End;
        }
        private static bool TryGetByte(in ReadOnlySequence<byte> buffer, SequencePosition position, out byte item)
        {
            if (buffer.TryGet(ref position, out var chunk, false) && chunk.IsEmpty == false)
            {
                item = chunk.Span[0];
                return true;
            }
            else
            {
                item = default;
                return false;
            }
        }

        public enum LineEndingState
        {
            Default,
            CRLF
        }

    }
}
