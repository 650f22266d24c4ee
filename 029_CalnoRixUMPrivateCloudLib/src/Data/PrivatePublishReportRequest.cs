/*
 * Request contract for publishing a report. It carries a numeric report type, descriptive text, a
 * nickname and passphrase, an error-log flag, attached files and environment hash data, all as
 * serialized data members.
 */
using System;
using UserManagement.DataContracts;
using UserManagement.DataContracts.cuAttributes;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivatePublishReportRequest
    {        
        /// <summary>
        /// ReportType is a plain int, so the serialized value is whatever number the caller sets.
        /// </summary>
        [DataMember]
        public int ReportType { get; set; }
        [DataMember]        
        public string Title { get; set; }
        [DataMember]        
        public string Description { get; set; }
        [DataMember]      
        public string Version { get; set; }
        [DataMember]
        public string OS { get; set; }
        [DataMember]        
        public string Nickname { get; set; }
        [DataMember]        
        public string Passphrase { get; set; }
        /// <summary>
        /// A sender that leaves this unset sends false, the default for bool.
        /// </summary>
        [DataMember]
        public bool IncludeErrLog { get; set; }
        [DataMember]
        public FileContentInfoCollection AttachedFiles { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}
