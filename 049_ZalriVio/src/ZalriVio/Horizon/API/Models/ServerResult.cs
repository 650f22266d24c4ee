/*
 * Copies a response's error fields for one named server. IsConnected is true exactly when the
 * copied ErrorCode is zero.
 */
namespace ZalriVio.Horizon.API.Models
{
    public class ServerResult : Response
    {
        public ServerResult(Response response, string server)
        {
            ErrorCode = response.ErrorCode;
            Error = response.Error;
            IsConnected = response.ErrorCode == 0;
            Server = server;
        }

        public string Server { get; set; }
        public bool IsConnected { get; set; }
    }
}
