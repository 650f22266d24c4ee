/*
 * Contracts for checking several incidents at once: the request sends a collection of basic
 * incident data, and the response returns a collection of report statuses.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    [DataContract]
    public class CheckIncidentsStatusRequest : BaseIncidentRequest {
        [DataMember]
        public Collection<IncidentBasicData> IncidentsBasicDataCollection { get; set; }
    }
        
    [DataContract]
    public class CheckIncidentsStatusResponse : BaseIncidentResponse {
        public CheckIncidentsStatusResponse()
        {
            // Starts empty so the server can add statuses without a null check;
            // DataContractSerializer does not run constructors when it reads a reply.
            IncidentReportStatusCollection =new Collection<IncidentReportStatus>();
        }

        [DataMember]
        public Collection<IncidentReportStatus> IncidentReportStatusCollection { get; set; }
    }
}
