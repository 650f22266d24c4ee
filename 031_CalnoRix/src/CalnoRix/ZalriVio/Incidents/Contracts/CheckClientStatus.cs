/*
 * Client-status contracts; the request adds nothing to the base request.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    [DataContract]
    public class CheckClientStatusRequest : BaseIncidentRequest {
    }
        
    [DataContract]
    public class CheckClientStatusResponse : BaseIncidentResponse {
        [DataMember]
        public bool Report { get; set; }

        /// <summary>
        /// Only Report is a data member, so these three values are not sent by the data contract
        /// serializer.
        /// </summary>
        public long UpdateIndex { get; set; }
        public DateTime LastGetOpenedForDay { get; set; }
        public int IncidentsCount { get; set; }
    }
}
