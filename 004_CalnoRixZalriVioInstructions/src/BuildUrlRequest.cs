using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Asks the instructions service for the web address that runs an instruction on the selected
    /// records; Properties holds each record's action properties.
    /// </summary>
    [DataContract]
    public class BuildUrlRequest
    {
        [DataMember]
        public Guid InstructionId { get; set; }

        [DataMember]
        public List<List<ActionProperty>> Properties { get; set; }

        [DataMember]
        public string SSOToken { get; set; }

        [DataMember]
        public string OrgId { get; set; }

        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// The view the records were selected in.
        /// </summary>
        [DataMember]
        public string ViewType { get; set; }
    }
}
