/*
 * Static helpers that convert byte arrays to and from hex text and space-separated decimal text.
 * They also wrap GZipStream for compressing and decompressing in memory.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
namespace JalveVo.win.Utils
{
    public class ByteUtil
    {
        public static string ByteArrayToHexString(byte[] byteArray)
        {
            // BitConverter gives '0A-FF' for {10, 255}, and removing the hyphens yields '0AFF'.
            return BitConverter.ToString(byteArray).Replace("-", "");
        }

        public static byte[] HexStringToByteArray(string hexString)
        {
            // Spaces are removed and letters uppercased first, so '0a ff' becomes '0AFF' and
            // parses to {10, 255}. The loop expects an even number of digits after that.
            hexString = hexString.Replace(" ", "").ToUpper();
            int length = hexString.Length;
            byte[] byteArray = new byte[length / 2];

            for (int i = 0; i < length; i += 2)
            {
                byteArray[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            }

            return byteArray;
        }

        public static string ByteArrayToDecimalString(byte[] byteArray)
        {
            return string.Join(" ", byteArray);
        }

        public static byte[] DecimalStringToByteArray(string decimalString)
        {
            // Entries must be separated by single spaces, each holding a value from 0 to 255; for
            // example, '1 2 255' gives {1, 2, 255}.
            string[] bytes = decimalString.Split(' ');
            byte[] byteArray = new byte[bytes.Length];

            for (int i = 0; i < bytes.Length; i++)
            {
                byteArray[i] = Convert.ToByte(bytes[i]);
            }

            return byteArray;
        }

        public static byte[] Decompress(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var gs = new GZipStream(msi, CompressionMode.Decompress))
            using (var mso = new MemoryStream())
            {
                gs.CopyTo(mso);
                return mso.ToArray();
            }
        }



        public static byte[] Compress(byte[] data)
        {
            using (var ms = new MemoryStream())
            {
                // The GZipStream is disposed before ToArray is called, so the gzip trailer has
                // been flushed into ms.
                using (var gzip = new GZipStream(ms, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return ms.ToArray(); // 返回压缩后的字节数组
            }
        }

        public static string DecompressBase64(byte[] gzipBytes)
        {
            // Decompresses the gzip bytes and reads the result as text using StreamReader's
            // default UTF-8 decoding.
            using (var inputStream = new GZipStream(new MemoryStream(gzipBytes), CompressionMode.Decompress))
            using (var reader = new StreamReader(inputStream))
            {
                return reader.ReadToEnd();
            }
        }


    }


}
