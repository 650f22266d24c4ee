using System.Text;
using ObviNex.API;

namespace WelteRel.API.Services
{
    /// <summary>
    /// Builds the URLs of the cloud's monitor data queries. The API root is the ObviNexApi setting;
    /// a region names the regional host of that root, and a customer based URI puts the customer
    /// id before the monitor data path.
    /// </summary>
    public class MonitorDataQueryURLFactory
    {
        private const string DefaultApiRoot = "https://api.cloud.com";

        public string Region { get; set; } = string.Empty;

        public bool UseCustomerBasedURI { get; set; }

        /// <summary>
        /// The query's URL. top and skip of zero or less are left out, as is an empty order.
        /// </summary>
        public string GetUrl(QuerySpecs specs, string customerId, int top, int skip, bool withCount, string orderBy)
        {
            var url = new StringBuilder(GetServiceRoot(customerId)).Append('/').Append(specs.Entity);
            char separator = '?';

            void Append(string name, string value)
            {
                url.Append(separator).Append(name).Append('=').Append(value);
                separator = '&';
            }

            if (top > 0)
                Append("$top", top.ToString());
            if (!string.IsNullOrEmpty(specs.Filter))
                Append("$filter", specs.Filter);
            if (!string.IsNullOrEmpty(specs.Select))
                Append("$select", specs.Select);
            if (!string.IsNullOrEmpty(specs.Expand))
                Append("$expand", specs.Expand);
            if (!string.IsNullOrEmpty(orderBy))
                Append("$orderby", orderBy);
            if (skip > 0)
                Append("$skip", skip.ToString());
            if (withCount)
                Append("$count", "true");

            return url.ToString();
        }

        private string GetServiceRoot(string customerId)
        {
            string root = RegistryHelper.GetRegistryValueData<string>(RegistryHelper.ObviNexApi, DefaultApiRoot).TrimEnd('/');
            if (!string.IsNullOrEmpty(Region))
                root = root.Replace("://api.", "://api-" + Region + ".");

            return UseCustomerBasedURI ? root + "/" + customerId + "/monitorodata" : root + "/monitorodata";
        }
    }
}
