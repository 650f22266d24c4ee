/*
 * Contracts for fetching event messages by update-index range: the request carries console
 * version, organization, database, row limit and index bounds, and the response returns a DataSet
 * with the range it covered and incident counts.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    /// <summary>
    /// Does not derive from BaseIncidentRequest, so it sends no client identifier or application
    /// version.
    /// </summary>
    [DataContract]
    public class GetEventsMessagesRequest
    {
        [DataMember]
        public string ConsoleVersion { get; set; }
        [DataMember]
        public Guid OrganizationId { get; set; }
        [DataMember]
        public string DBFriendlyName { get; set; }
        [DataMember]
        public int MaxRowsToRetrieveInGetIncidents { get; set; }

        [DataMember]
        public long LastChangesIndexInConsole { get; set; }
        [DataMember]
        public long MaxToUpdateIndex { get; set; }
        [DataMember]
        public long FromUpdateIndex { get; set; }
        [DataMember]
        public long ToUpdateIndex { get; set; }
    }

    [DataContract]
    public class GetEventsMessagesResponse : BaseIncidentResponse
    {
        /// <summary>
        /// No constructor sets this DataSet, so it stays null until assigned.
        /// </summary>
        [DataMember]
        public DataSet dsIncidentsInfo { get; set; }
        [DataMember]
        public bool HasMoreData { get; set; }

        [DataMember]
        public long FromUpdateIndex { get; set; }
        [DataMember]
        public long ToUpdateIndex { get; set; }
        [DataMember]
        public int TotalIncidentsToRetrieve { get; set; }
        [DataMember]
        public int TotalRetrievedNow { get; set; }
    }
}
