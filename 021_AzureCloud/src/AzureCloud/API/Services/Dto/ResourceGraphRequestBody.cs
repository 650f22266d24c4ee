/*
 * Defines the data contracts for an Azure Resource Graph query request body: the query text, the
 * subscriptions to scope it to, and options for paging and result format. Explicit DataMember
 * names give the paging properties dollar-prefixed wire names that differ from their C# names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AzureCloud.API.Services.Dto
{
    /// <summary>
    /// https://learn.microsoft.com/zh-cn/rest/api/azure-resourcegraph/resourcegraph/resources/resources#queryrequestoptions
    /// </summary>
    [DataContract]
    public sealed class QueryRequestOptions
    {
        /// <summary>
        /// Nullable, so an unset skip or top count stays distinct from zero.
        /// </summary>
        [DataMember(Name = "$skip")]
        public int? Skip { get; set; }

        [DataMember(Name = "$skipToken")]
        public string SkipToken { get; set; }

        [DataMember(Name = "$top")]
        public int? Top { get; set; }

        [DataMember]
        public string ResultFormat { get; set; }
    }

    /// <summary>
    /// See https://learn.microsoft.com/zh-cn/rest/api/azure-resourcegraph/resourcegraph/resources/resources#queryrequest
    /// </summary>
    [DataContract]
    public sealed class ResourceGraphRequestBody
    {
        [DataMember]
        public string Query { get; set; }

        [DataMember]
        public IReadOnlyCollection<string> Subscriptions { get; set; }

        [DataMember]
        public QueryRequestOptions Options { get; set; }
    }
}
