/*
 * Data contract describing an incident query for one organization. It carries id maps for folders
 * and computers, the incident type, grouping columns, filter values and a table name. A grid
 * filter and an update sequence number are also held but stay outside the contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    [DataContract]
    public class IncidentInfo
    {
        /// <summary>
        /// Collections start empty, so callers can add to them without null checks.
        /// </summary>
        public IncidentInfo()
        {
            GroupBy = new List<string>();
            IncidentFilters = new Dictionary<string, object>();
            FolderIds = new Dictionary<Guid, Guid>();
            ComputerIds = new Dictionary<Guid, Guid>();
        }

        [DataMember]
        public Guid OrganizationId { get; set; }

        [DataMember]
        public string OrganizationName { get; set; }

        [DataMember]
        public Dictionary<Guid, Guid> FolderIds { get; set; }

        [DataMember]
        public Dictionary<Guid, Guid> ComputerIds { get; set; }

        [DataMember]
        public eIncidentType IncidentType { get; set; }

        [DataMember]
        public List<string> GroupBy { get; set; }

        [DataMember]
        public Dictionary<string, object> IncidentFilters { get; set; }

        [DataMember]
        public eIncidentsInfoType eIncidentsInfoType { get; set; }

        [DataMember]
        public string TableName { get; set; }

        /// <summary>
        /// Filters and ViewrUpdateSequenceNumber have no DataMember attribute, so DataContract
        /// serialization does not transfer them.
        /// </summary>
        public IncidentsGridFilter Filters { get; set; }

        public int ViewrUpdateSequenceNumber { get; set; }

        /// <summary>
        /// Shallow copy: the new object shares the same dictionaries and GroupBy list, so changes
        /// made through either instance show in both. The dictionaries created by the constructor
        /// are replaced. TableName and Filters are not copied and stay null.
        /// </summary>
        public IncidentInfo Clone()
        {
            return new IncidentInfo()
            {
                ComputerIds = this.ComputerIds,
                eIncidentsInfoType = this.eIncidentsInfoType,
                FolderIds = this.FolderIds,
                GroupBy = this.GroupBy,
                IncidentFilters = this.IncidentFilters,
                IncidentType = this.IncidentType,
                OrganizationId = this.OrganizationId,
                OrganizationName = this.OrganizationName,
                ViewrUpdateSequenceNumber = this.ViewrUpdateSequenceNumber,
            };
        }
    }
}
