namespace ZalriVio.Horizon.API.DaevreMex
{
    /// <summary>
    /// Names the server one request is meant for, so a pool can hand out that server's connection.
    /// </summary>
    public class ServerRequest
    {
        public ServerRequest(string server)
        {
            Server = server;
        }

        public string Server { get; }
    }
}
