/*
 * A collectable Azure source item with a key, timeout, data type, timestamps, throttling info, an
 * ignore flag, and client, parent and subscription ids.
 */
using System;

namespace AzureCloud.API.Models
{
    public interface IAzureSourceItem : IIdentifiable
    {
        TimeSpan Timeout { get; } 
        AzureDataType DataType { get; }
        string GetKey();
        string TypeName { get; }
        DateTime LastValidResultTimeStamp { get; set; }
        DateTime LastExecutionTimeStamp { get; set; }
        ServerThrottlingInfo ThrottlingInfo { get; set; }
        bool IsIgnored { get; set; }
        string ClientId { get; set; }
        string ParentId { get;  }
        string SubscriptionId { get; }
    }
}
