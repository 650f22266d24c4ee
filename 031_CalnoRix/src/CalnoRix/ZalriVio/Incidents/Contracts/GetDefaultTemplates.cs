/*
 * Contracts for fetching default templates: the request adds nothing to the base, and the response
 * returns a list of template objects that stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    [DataContract]
    public class GetDefaultTemplatesRequest : BaseIncidentRequest {}

    [DataContract]
    public class GetDefaultTemplatesResponse : BaseIncidentResponse {
        [DataMember]
        public List<TemplateObject> DefaultTemplates { get; set; }
    }
}
