/*
 * Data contract that names an incident by a key descriptor or by a numeric server incident id.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    [DataContract]
    public class IncidentIdentifier
    {
        [DataMember]
        public IncidentKeyDescriptor KeyDescriptor { get; set; }

        [DataMember]
        public UInt32 ServrIncidentId { get; set; }
    }
}
