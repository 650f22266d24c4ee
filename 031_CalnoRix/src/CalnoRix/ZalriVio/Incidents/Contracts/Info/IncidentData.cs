/*
 * Data contracts for incidents: IncidentBasicData pairs an identifier with a state and derives a
 * string key from it, and IncidentData extends it with record data, actions, properties and flags.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    [DataContract]
    public class IncidentBasicData
    {
        [DataMember]
        public IncidentIdentifier Identifier { get; set; }

        [DataMember]
        public eIncidentState IncidentState{ get; set; }

        /// <summary>
        /// Prefers the descriptor's Key. Without a descriptor it falls back to ServrIncidentId in
        /// decimal, so id 42 gives "42". Identifier itself must be set.
        /// </summary>
        public string Key
        {
            get
            {
                if (Identifier.KeyDescriptor != null)
                {
                    return this.Identifier.KeyDescriptor.Key;
                }
                else
                {
                    return Identifier.ServrIncidentId.ToString();
                }
            }
        }
    }

    [DataContract]
    public class IncidentData : IncidentBasicData
    {
        /// <summary>
        /// New instances start with empty lists and a new RecordBasicData. DataContractSerializer
        /// does not run constructors, so deserialized instances hold only what the payload carries.
        /// </summary>
        public IncidentData()
        {
            RecordData = new RecordBasicData();
            ListOfActions = new List<ActionInfo>();
            ListOfProperties = new List<IncidentProperty>();
        }

        [DataMember]
        public bool ExplicitClosed { get; set; }

        [DataMember]
        public RecordBasicData RecordData { get; set; }
        
        [DataMember]
        public List<ActionInfo> ListOfActions { get; set; }

        [DataMember]
        public List<IncidentProperty> ListOfProperties { get; set; }

        [DataMember]
        public bool isAdvanced { get; set; }

        [DataMember]
        public int incidentType { get; set; }
    }
}
