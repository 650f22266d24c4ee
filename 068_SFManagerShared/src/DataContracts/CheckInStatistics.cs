using System;
using System.Runtime.Serialization;
namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This serializable class is holding one opportunity statistic information
    /// </summary>
    [DataContract]
    public class CheckInStatistics
    {

        /// <summary>
        /// The casing differs from Env_Guid on licences; each is a separate wire name and must not
        /// be unified without changing both contracts.
        /// </summary>
        [DataMember]
        public Guid Env_guid { get; set; }

        /// <summary>
        /// The opportunity SalesForce Id
        /// This value is used in pre-query for better perfomence (instead of retrive SF opportunity ID by env GUID)
        /// </summary>
        [DataMember]
        public string OpportunitySFId { get; set; }


        /// <summary>
        /// Unset counts go out as 0.
        /// </summary>
        [DataMember]
        public int MaxTotalLicenseConsumption { get; set; }


        [DataMember]
        public int ActivityGrade { get; set; }

    }
}
