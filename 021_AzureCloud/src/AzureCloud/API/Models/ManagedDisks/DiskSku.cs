/*
 * Holds a disk's SKU as two free-form strings, Name and Tier. Both are stored and returned
 * unchanged, nothing checks that they agree, and both are null until set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AzureCloud.API;
using AzureCloud.API.Utils;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.AppServices;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.SqlServers;
using AzureCloud.API.Models.Subscriptions;

namespace AzureCloud.API.Models.ManagedDisks
{
    public class DiskSku
    {
        string _name;
        string _tier;

        public DiskSku() {  }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Tier
        {
            get { return _tier; }
            set { _tier = value; }
        }

        
    }
}
