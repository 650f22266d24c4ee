using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public interface IWebHandler
    {
        /// <summary>
        /// WebApiName includes the leading slash, for example "/name".
        /// </summary>
        JObject HandleRequest(string query);
        /// <summary>
        /// The Api name starts with a forward slash (/)
        /// </summary>
        string WebApiName { get; }
        
    }
}
