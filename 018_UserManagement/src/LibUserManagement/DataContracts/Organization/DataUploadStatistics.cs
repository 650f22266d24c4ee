using System.Runtime.Serialization;

namespace LibUserManagement.DataContracts.Organization
{
    /// <summary>
    /// How much data the organization uploads a day, on average and at most.
    /// </summary>
    [DataContract]
    public class DataUploadStatistics
    {
        [DataMember]
        public float DailyAvarage { get; set; }
        [DataMember]
        public float DailyMax { get; set; }
    }
}
