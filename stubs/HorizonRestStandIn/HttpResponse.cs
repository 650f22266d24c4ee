// Part of the Horizon REST stand-in: one HTTP/1.1 response, written and then the connection closed.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace HorizonRestStandIn
{
    public class HttpResponse
    {
        public int Status { get; set; }
        public string Body { get; set; }
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public static HttpResponse Json(int status, JToken body)
        {
            return new HttpResponse { Status = status, Body = body.ToString(Newtonsoft.Json.Formatting.None) };
        }

        public void Write(Stream stream)
        {
            var body = Encoding.UTF8.GetBytes(Body ?? string.Empty);
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(Status).Append(' ').Append(Reason(Status)).Append("\r\n");
            head.Append("Content-Type: application/json\r\n");
            head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            head.Append("Connection: close\r\n");
            foreach (var header in Headers)
                head.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
            head.Append("\r\n");
            var headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 401: return "Unauthorized";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                default: return "Error";
            }
        }
    }
}
