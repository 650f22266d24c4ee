/*
 * A queryable Azure item. It holds its API URL, raw JSON and deserialized data, and pages through
 * NextPageLink, DataPaged and AppendPage. It also carries sub-items, timing, status and response
 * details.
 */
using System;
using System.Collections.Generic;

namespace AzureCloud.API.Models
{
    public interface IAzureQueryableItem
    {
        string ApiUrl { get; set; }
        string DataJSON { get; set; }
        object DeserializedData { get; set; }
        string NextPageLink { get; }
        bool DataPaged { get; }
        void AppendPage(IAzureQueryableItem item);
        Type TargetDataType { get; }
        IEnumerable<IAzureQueryableItem> GetSubItems();
        long TotalMilliseconds { get; set; }
        DateTime LastUpdateTimeStamp { get; set; }
        ItemStatus Status { get; set; }
        /// <summary>
        /// Remaining reads, status code, reason phrase and content length are kept as strings, not
        /// as numbers.
        /// </summary>
        string RemainingReads { get; set; }
        string ResponseStatusCode { get; set; }
        string ResponseReasonPhrase { get; set; }
        string ContentLength { get; set; }
        bool DataChanged { get; set; }
    }
}
