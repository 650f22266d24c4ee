/*
 * Reads text lines one at a time from a seekable stream, decoding with an encoding chosen from the
 * stream's byte-order mark. Position holds the byte offset where the next ReadLine starts. Each
 * call seeks there and advances it past the line it returns, so a caller can save Position and
 * resume from it later.
 */
using System;
using System.IO;
using System.Text;

namespace CalnoRix.ZalriVio.Client.HistoricalCache.EventsUpdateManager
{
    public class TextLineReader
    {
        Stream stream = null;
        long position = 0;
        Encoding encoding = null;

        public TextLineReader(Stream stream)
        {
            this.stream = stream;
            position = 0;
            SetEncoding();
        }

        public long Position { get => position; set => position = value; }

        void SetEncoding()
        {
            // Detection looks at the first five bytes, and UTF-8 is used when no known mark
            // matches. Position stays 0, so any mark bytes are decoded into the first line.
            long pos = stream.Seek(0, SeekOrigin.Begin);

            byte[] BOM = new byte[5];
            stream.Read(BOM, 0, 5);
            Encoding enc = Encoding.UTF8;

            if ( (BOM[0] == 0xef) && (BOM[1] == 0xbb) && (BOM[2] == 0xbf) )
                enc = Encoding.UTF8;
            else if (BOM[0] == 0 && BOM[1] == 0 && BOM[2] == 0xFE && BOM[3] == 0xFF)
                enc = Encoding.UTF32;
            else if (BOM[0] == 0x2B && BOM[1] == 0x2F && BOM[2] == 0x76)
                enc = Encoding.UTF7;
            else if (BOM[0] == 0xFE && BOM[1] == 0xFF)
                enc = Encoding.BigEndianUnicode;
            else if (BOM[0] == 0xff && BOM[1] == 0xfe)
                enc = Encoding.Unicode;
            encoding = enc;
            return;
        }

        public string ReadLine()
        {
            StringBuilder StrBuilder = new StringBuilder();

            // Seeking on every call keeps reading independent of wherever else the stream was
            // moved.
            long pos = stream.Seek(position, SeekOrigin.Begin);

            byte[] ReadBuf = new byte[1024];
            bool Eof = false;
            while (!Eof)
            {
                int BytesRead = stream.Read(ReadBuf, 0, ReadBuf.Length);
                // At end of stream, pending text is returned as the last line. Null comes back
                // only when nothing was read, so an empty line still yields an empty string.
                if (BytesRead == 0)
                {
                    return ((StrBuilder.Length > 0) ? StrBuilder.ToString() : null);
                }
                char[] CharBuf = encoding.GetChars(ReadBuf, 0, BytesRead);
                int Index = 0;
                while (Index < CharBuf.Length)
                {
                    char NextCharacter = CharBuf[Index++];
                    if (NextCharacter != '\n')
                    {
                        StrBuilder.Append(NextCharacter);
                        continue;
                    }
                    Eof = true;
                    if (StrBuilder.Length <= 0 || StrBuilder[StrBuilder.Length - 1] != '\r')
                    {
                        break;
                    }
                    StrBuilder = StrBuilder.Remove(StrBuilder.Length - 1, 1);
                    break;
                }
                // Position advances by the bytes of the characters consumed, up to and including
                // '\n', not by the bytes read. For UTF-8 "ab\r\ncd", the first call returns "ab"
                // with Position 4, the next returns "cd", and a third returns null.
                long bytCount = encoding.GetByteCount(CharBuf, 0, Index);
                position = position + bytCount;
            }
            return StrBuilder.ToString();

        }
    }
}
