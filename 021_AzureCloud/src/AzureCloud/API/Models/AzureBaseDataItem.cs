/*
 * An identifiable Azure data item with a type string and a settable collector-generated Guid.
 */
using System;

namespace AzureCloud.API.Models
{
    public interface AzureBaseDataItem : IIdentifiable
    {
        string Type { get; }
        Guid DataCollectorGeneratedGUID { get; set; }
    }
}
