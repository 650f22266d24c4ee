/*
 * Base result type in which any non-zero ErrorCode marks the response as failed.
 */
namespace ZalriVio.Horizon.API.Models
{
    public class Response
    {
        public Response()
        {
        }

        public string Error { get; set; }
        public int ErrorCode { get; set; }
        public bool Failed => ErrorCode != 0;
    }
}
