using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// The state of the monitor's historical-data uploader, as the monitor sends it to the
    /// consoles. A new instance has had no upload yet (LastUploadUTC is DateTime.MinValue).
    /// </summary>
    [DataContract]
    public class UploaderStatus
    {
        [DataMember]
        public bool UploaderConnected { get; set; }

        [DataMember]
        public bool LastUploadSucceeded { get; set; }

        [DataMember]
        public DateTime LastUploadUTC { get; set; }

        [DataMember]
        public string ScheduleDisplayName { get; set; }
    }
}
