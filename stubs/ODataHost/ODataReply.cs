// Stand-in for the hosts reached over HTTP (see ODataServer): the status and JSON body of an answer.
namespace ODataHost
{
    public class ODataReply
    {
        public ODataReply(int status, string body)
        {
            Status = status;
            Body = body;
        }

        public int Status { get; }

        public string Body { get; }

        /// <summary>
        /// An OData error body: {"error":{"message":...}}.
        /// </summary>
        public static ODataReply Error(int status, string message) =>
            new ODataReply(status, "{\"error\":{\"code\":\"" + status + "\",\"message\":\"" + (message ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}}");
    }
}
