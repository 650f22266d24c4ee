using System;
using ZalriVio.ServiceDiscovery.Common.ADObjectsOrganizer;
using ZalriVio.ServiceDiscovery.Common.Types;

namespace CalnoRix.ZalriVio.Client.Query
{
    /// <summary>
    /// This event is triggered when the collecting of MachineInfo from a domain has finished
    /// </summary>
    public class QueryDomainFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// The domain of which the results are regarding
        /// </summary>
        public string QueriedDomain { get; set; }

        /// <summary>
        /// Holds a collection of MachineInfo objects with the results collected
        /// </summary>
        public ResultMachineInfoCollection Results { get; set; }

        /// <summary>
        /// The exception of in case the collection failed. Otherwise it'll be null
        /// </summary>
        public Exception Exp { get; set; }

        /// <summary>
        /// True/False of if an error has happened in the collection process
        /// </summary>
        public bool DomainError { get; set; }

        /// <summary>
        /// The constructor of the EventArgs
        /// </summary>
        /// <param name="queriedDomain">The domain of which the results are regarding</param>
        /// <param name="results">Holds a collection of MachineInfo objects with the results collected</param>
        /// <param name="exp">The exception of in case the collection failed. Otherwise it'll be null</param>
        /// <param name="domainError">True/False of if an error has happened in the collection process</param>
        public QueryDomainFinishedEventArgs(string queriedDomain, ResultMachineInfoCollection results, Exception exp, bool domainError)
        {
            // Stores the values as given; nothing here checks that exp is set when domainError is
            // true, so handlers should test DomainError rather than relying on Exp alone.
            this.QueriedDomain = queriedDomain;
            this.Exp = exp;
            this.Results = results;
            this.DomainError = domainError;
        }

    }
}
