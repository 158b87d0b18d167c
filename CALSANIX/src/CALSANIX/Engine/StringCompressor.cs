/*
 * Turns a string into base64 text of its gzip-compressed UTF-8 bytes, and back again. Encode puts
 * four bytes holding the uncompressed byte count in front of the compressed data. Decode reads
 * that count to size its output buffer, so it expects text in the format Encode produces.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace CALSANIX.Engine
{
    public static class StringCompressor
    {
        /// <summary>
        /// Compresses the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string Encode(string text)
        {
            byte[] textBytes = Encoding.UTF8.GetBytes(text);
            MemoryStream inStream = new MemoryStream();

            // leaveOpen is true so the memory stream survives disposal of the gzip stream;
            // disposing it is what writes the remaining compressed data and the gzip trailer.
            using (GZipStream gzip = new GZipStream(inStream, CompressionMode.Compress, true))
            {                
                gzip.Write(textBytes, 0, textBytes.Length);
            }

            // Rewinds so the compressed bytes can be read back from the start.
            inStream.Position = 0;

            using (MemoryStream outStream = new MemoryStream())
            {
                byte[] compressedBytes = new byte[inStream.Length];
                inStream.Read(compressedBytes, 0, compressedBytes.Length);

                var gzBuffer = new byte[compressedBytes.Length + 4];
                System.Buffer.BlockCopy(compressedBytes, 0, gzBuffer, 4, compressedBytes.Length);
                // The count goes into the first four bytes in the machine's byte order; for "abc"
                // the count is 3, stored as 03 00 00 00 on a little-endian machine.
                System.Buffer.BlockCopy(BitConverter.GetBytes(textBytes.Length), 0, gzBuffer, 0, 4);
                return Convert.ToBase64String(gzBuffer);
            }
        }

        /// <summary>
        /// Decompresses the string
        /// </summary>
        /// <param name="compressedText">The compressed text.</param>
        /// <returns></returns>
        public static string Decode(string compressedText)
        {
            // Throws FormatException if the text is not valid base64.
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream outStream = new MemoryStream())
            {
                // The count is of UTF-8 bytes, not characters; an empty string encodes a count of
                // 0 and decodes back to an empty string.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                // Copies only the compressed part after the four-byte prefix.
                outStream.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                outStream.Position = 0;
                using (GZipStream gzip = new GZipStream(outStream, CompressionMode.Decompress))
                {
                    // A single Read may return fewer bytes than msgLength, so read until the buffer is full.
                    int read = 0, n;
                    while (read < buffer.Length && (n = gzip.Read(buffer, read, buffer.Length - read)) > 0)
                        read += n;
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}
