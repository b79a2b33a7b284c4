/*
 * Frames GTRemoteMessage objects over a stream as UTF-16 JSON, each preceded by a two-byte
 * big-endian length.
 */
using System;
using System.IO;
using System.Text;
using GARDENOR.Shared.DB;
using Newtonsoft.Json;

namespace GARDENOR.Comm
{
    public class GTStreamSender
    {
        private readonly Stream _ioStream;
        private readonly UnicodeEncoding _streamEncoding;

        public GTStreamSender(Stream ioStream)
        {
            _ioStream = ioStream;
            _streamEncoding = new UnicodeEncoding();
        }

        public GTRemoteMessage Receive()
        {
            // Reads the high byte, then the low byte, so bytes 2 and 88 give 2 * 256 + 88 = 600.
            // At end of stream ReadByte returns -1, which makes the length negative and the array
            // allocation throws.
            int length = _ioStream.ReadByte() * 256;
            length += _ioStream.ReadByte();
            byte[] inBuffer = new byte[length];
            int offset = 0;
            while (offset < length)
            {
                int read = _ioStream.Read(inBuffer, offset, length - offset);
                // A stream that ends early stops the loop and leaves the rest of the buffer
                // zero-filled before decoding.
                if (read <= 0) break;
                offset += read;
            }
            using var memoryStream = new MemoryStream(inBuffer);
            var readObject =
                JsonConvert.DeserializeObject<GTRemoteMessage>(Encoding.Unicode.GetString(inBuffer));

            return readObject;
        }

        public void Send(GTRemoteMessage msg)
        {
            var serializer = new JsonSerializer();
            using var stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, msg);
            byte[] outBuffer = _streamEncoding.GetBytes(stringWriter.ToString());
            int len = outBuffer.Length;
            // The two-byte prefix cannot exceed 65535, so a longer message has only its first
            // 65535 bytes written.
            if (len > UInt16.MaxValue)
            {
                len = UInt16.MaxValue;
            }

            _ioStream.WriteByte((byte) (len / 256));
            _ioStream.WriteByte((byte) (len & 255));
            _ioStream.Write(outBuffer, 0, len);
            _ioStream.Flush();
        }
    }
}
