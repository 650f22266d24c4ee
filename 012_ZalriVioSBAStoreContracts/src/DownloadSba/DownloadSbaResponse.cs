/*
 * Carries downloaded SBA records in a data contract whose single serialized member is a collection
 * that starts out empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.SBA.Common.Contracts;

namespace ZalriVio.SBA.Store.Contracts.DownloadSba
{
    [DataContract]
    public class DownloadSbaResponse
    {
        /// <summary>
        /// Starts as an empty list so a newly constructed response has no null collection; the
        /// setter may still replace it.
        /// </summary>
        private ICollection<ReadSbaDataContract> _sbaCollection = new List<ReadSbaDataContract>();

        [DataMember(Order = 1)]
        public ICollection<ReadSbaDataContract> SbaCollection
        {
            get => _sbaCollection;
            set => _sbaCollection = value;
        }
    }
}
