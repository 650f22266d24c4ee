using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    /// <summary>
    /// What <see cref="ICurrentChainInfo"/> returns: the working package chain's id, creation time
    /// and package count; empty when no chain is working.
    /// </summary>
    [DataContract]
    public class CurrentChainInfo
    {
        [DataMember]
        public Guid ChainId { get; set; }

        [DataMember]
        public DateTime CreateTimeUTC { get; set; }

        [DataMember]
        public int PackagesCount { get; set; }
    }
}
