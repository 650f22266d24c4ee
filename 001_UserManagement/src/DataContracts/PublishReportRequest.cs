/*
 * Request to publish a report. It carries an integer report type, title, description, version, OS
 * and nickname strings, and a passphrase. It also has a flag for including the error log, the
 * attached file contents and environment hash info, all serialized as data members.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class PublishReportRequest
    {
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
        [DataMember]
        public bool IncludeErrLog { get; set; }
        [DataMember]
        public FileContentInfoCollection AttachedFiles { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}
