/*
 * Contracts for deleting incidents: the request names an organization, a database and items
 * pairing an incident id with a counter name; the response only has the base fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    /// <summary>
    /// Does not derive from BaseIncidentRequest, so it sends no client identifier or application
    /// version.
    /// </summary>
    [DataContract]
    public class DeleteIncidentsRequest
    {
        [DataMember]
        public Guid OrganizationId { get; set; }
        [DataMember]
        public List<ItemToDelete> IncidentsToDelete { get; set; }
        [DataMember]
        public string DBFriendlyName { get; set; }
    }

    [DataContract]
    public class ItemToDelete
    {
        [DataMember]
        public string IncidentId { get; set; }
        [DataMember]
        public string CounterName { get; set; }
    }
        
    [DataContract]
    public class DeleteIncidentsResponse : BaseIncidentResponse {}
}
