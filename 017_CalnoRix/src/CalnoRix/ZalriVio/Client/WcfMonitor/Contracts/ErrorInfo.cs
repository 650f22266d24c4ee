/*
 * Defines the serializable error report: MonitorErrorsObj holds a list of ErrorInfo entries, each
 * with an ID, status, title, description, time and level.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonitorErrorsObj
    {
        public MonitorErrorsObj()
        {
            // The list starts empty so built objects never hold null, but DataContractSerializer
            // skips constructors, so a received message without Errors leaves it null.
            Errors = new List<ErrorInfo>();
        }

        [DataMember]
        public List<ErrorInfo> Errors { get; set; }
    }

    [DataContract]
    public class ErrorInfo
    {
        private string description;

        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public eErrorStatus ErrType { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description
        {
            get
            {
                // Null and empty both read back as string.Empty, so readers and serialized output
                // never see a null description.
                if (string.IsNullOrEmpty(description))
                    return string.Empty;
                else
                    return description;
            }
            set { description = value; }
        }

        [DataMember]
        public DateTime ErrorTime { get; set; }

        [DataMember]
        public ErrorLevel ErrorLevel { get; set; }
    }
}
