/*
 * Carries a list of LeadInfo records as one serializable message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class LeadsForSFResponse
    {
        public LeadsForSFResponse()
        {
            // Starts empty rather than null.
            Leads = new List<LeadInfo>();
        }

        [DataMember]
        public List<LeadInfo> Leads { get; set; }
    }
}
