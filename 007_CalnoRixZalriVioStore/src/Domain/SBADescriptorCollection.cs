/*
 * Serializable list of SBADescriptor items used by StoreUpdatesResponse.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Security;

namespace CalnoRix.ZalriVio.Store.Domain
{
    [CollectionDataContract()]
    public class SBADescriptorCollection : Collection<SBADescriptor>
    {
        public SBADescriptorCollection() : base() { }

        /// <summary>
        /// The given list is wrapped rather than copied, so changes to either show in both.
        /// </summary>
        public SBADescriptorCollection(IList<SBADescriptor> list) : base(list) { }
    }
    

}
