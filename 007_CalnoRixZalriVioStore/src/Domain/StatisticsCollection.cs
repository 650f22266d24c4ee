/*
 * Defines one item's download count keyed by its id, and a data contract collection of these
 * records. StorePopularityResponse returns that collection as ItemsPopularity.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Security;

namespace CalnoRix.ZalriVio.Store.Domain
{
    [DataContract]
    public class ItemPopularityDescriptor
    {
        [DataMember]
        public string ItemId { get; set; }

        [DataMember]
        public int DownloadCount { get; set; }
    }

    [CollectionDataContract()]
    public class ItemPopularityDescriptorCollection : Collection<ItemPopularityDescriptor>
    {
        public ItemPopularityDescriptorCollection() : base() { }

        /// <summary>
        /// The given list is wrapped rather than copied, so later edits to it show through this
        /// collection.
        /// </summary>
        public ItemPopularityDescriptorCollection(IList<ItemPopularityDescriptor> list) : base(list) { }
    }
}
