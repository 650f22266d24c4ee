/*
 * Carries a list of ConvertLeadRequest items as one serializable message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class ConvertLeadsResponse
    {
        public ConvertLeadsResponse()
        {
            this.leadsToConvert = new List<ConvertLeadRequest>();
        }
        
        /// <summary>
        /// The lowercase member name is also its serialized name.
        /// </summary>
        [DataMember]
        public List<ConvertLeadRequest> leadsToConvert { get; set; }

    }
}
