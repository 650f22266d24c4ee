// Part of the Horizon REST stand-in: one HTTP/1.1 request read from the TLS stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace HorizonRestStandIn
{
    public class HttpRequest
    {
        public string Method { get; private set; }
        public string Path { get; private set; }
        public Dictionary<string, string> Query { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Body { get; private set; } = string.Empty;

        /// <summary>The token of a Bearer authorization header, or null.</summary>
        public string Bearer
        {
            get
            {
                Headers.TryGetValue("Authorization", out var value);
                return value != null && value.StartsWith("Bearer ") ? value.Substring(7).Trim() : null;
            }
        }

        /// <summary>Null when the stream ends before a request line.</summary>
        public static HttpRequest Read(Stream stream)
        {
            var requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
                return null;
            var parts = requestLine.Split(' ');
            var request = new HttpRequest { Method = parts[0] };
            var target = parts[1];
            int question = target.IndexOf('?');
            request.Path = Uri.UnescapeDataString(question < 0 ? target : target.Substring(0, question));
            if (question >= 0)
            {
                foreach (var pair in target.Substring(question + 1).Split('&').Where(p => p.Length > 0))
                {
                    int equals = pair.IndexOf('=');
                    var key = Uri.UnescapeDataString(equals < 0 ? pair : pair.Substring(0, equals)).Trim();
                    request.Query[key] = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
            }
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (request.Headers.TryGetValue("Content-Length", out var lengthText) && int.TryParse(lengthText, out var length) && length > 0)
            {
                var body = new byte[length];
                int read = 0;
                while (read < length)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0) break;
                    read += n;
                }
                request.Body = Encoding.UTF8.GetString(body, 0, read);
            }
            return request;
        }

        private static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n') break;
                if (b != '\r') bytes.Add((byte)b);
            }
            return b < 0 && bytes.Count == 0 ? null : Encoding.ASCII.GetString(bytes.ToArray());
        }
    }
}
