using System.Runtime.Serialization;
namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This class holds general opportunity info that should be transfered on PortAI OpportunityRetrival
    /// </summary>
    [DataContract()]
    public class OpportunityInfo
    {
        /// <summary>
        /// SF AccountId
        /// </summary>
        [DataMember()]
        public string AccountId { get; set; }

        /// <summary>
        /// SF Env Name
        /// </summary>
        [DataMember()]
        public string EnvName { get; set; }
    }
}
