using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AzureCloud.API.Models
{
    // This is the repsonse of the most REST APIs
    public class AzureBaseSimpleCollectionResponse<T> : AzureResponse
        where T : AzureBaseDataItem
    {
        //  { value: [] , nextLink = "https://.." } is a generic format of a REST API response
        public string nextLink;
        /// <summary>
        /// Starts as an empty list, so a missing value field yields no items instead of null. An
        /// empty list with a set nextLink can still mean more pages.
        /// </summary>
        public List<T> value = new List<T>();
        public override IReadOnlyCollection<AzureBaseDataItem> GetItems()
        {
            return (IReadOnlyCollection<AzureBaseDataItem>)value;
        }
    }
}
