/*
 * Carries a query string with the target server and an update flag.
 */
namespace ZalriVio.Horizon.API.Interfaces
{
    public class DataRequest
    {
        /// <summary>
        /// Only the query is set here; Server and Update stay at their defaults until assigned.
        /// </summary>
        public DataRequest(string query)
        {
            Query = query;
        }

        public bool Update { get; set; }
        public string Query { get; set; }
        public string Server { get; set; }
    }
}
