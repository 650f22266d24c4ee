/*
 * Contracts for fetching an organization's incidents in pages: the request carries the caller's
 * last change index, paging state and a row limit, and the response returns a DataSet with the new
 * index, a more-data flag and the incidents and records marked for deletion.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    [DataContract]
    public class GetAllIncidentsRequest
    {
        [DataMember]
        public Guid OrganizationId { get; set; }
        [DataMember]
        public long LastChangesIndex { get; set; }
        [DataMember]
        public bool DoubleCheck { get; set; }
        [DataMember]
        public string DBFriendlyName { get; set; }

        /// <summary>
        /// Reads LastChangesIndex as DateTime ticks and compares its age to the span in minutes; an
        /// index 90 minutes old with a one-hour span returns true. An index of 0 reads as year 1
        /// and returns true for any ordinary span, and ticks outside the DateTime range throw.
        /// </summary>
        public bool LastChangeWasMoreThan(TimeSpan span)
        {
            DateTime dtIndex = new DateTime(LastChangesIndex);
            return DateTime.UtcNow.Subtract(dtIndex).TotalMinutes > span.TotalMinutes;
        }

        [DataMember]
        public bool HasMoreData { get; set; }
        [DataMember]
        public long ToUpdateIndex { get; set; }
        [DataMember]
        public int MaxRowsToRetrieveInGetIncidents { get; set; }
    }

    [DataContract]
    public class GetAllIncidentsResponse : BaseIncidentResponse
    {
        public GetAllIncidentsResponse()
        {
            // Both deletion lists start empty so a server-built response can be filled without
            // null checks.
            MarkedForDeletionIncidents = new List<string>();
            MarkedForDeletionRecords = new List<ItemToDelete>();
        }

        [DataMember]
        public DataSet dsIncidentsInfo { get; set; }
        [DataMember]
        public long LastChangesIndex { get; set; }
        [DataMember]
        public bool DoubleCheck { get; set; }

        [DataMember]
        public List<string> MarkedForDeletionIncidents { get; set; }
        [DataMember]
        public bool HasMoreData { get; set; }
        [DataMember]
        public long ToUpdateIndex { get; set; }
        [DataMember]
        public int ShowXDaysBefore { get; set; }
        [DataMember]
        public List<ItemToDelete> MarkedForDeletionRecords { get; set; }
    }
}
