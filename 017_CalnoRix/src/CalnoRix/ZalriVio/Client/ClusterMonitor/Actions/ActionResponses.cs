/*
 * Defines data-contract shapes for reporting created actions: each SubjectActionList holds one
 * subject, its created-action descriptors, an error flag and lists of paths and error strings,
 * while each CreatedActionDescriptor pairs an action with a record and carries its own error code
 * and message.
 */
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    [DataContract]
    public class CreatedActionDescriptor
    {
        [DataMember]
        public paAction Action { get; set; }

        [DataMember]
        public EntityInstanceId Record { get; set; }

        [DataMember]
        public string RecordDescriptive { get; set; }

        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }

    [DataContract]
    public class SubjectActionList
    {

        [DataMember]
        public EntityInstanceId Subject { get; set; }

        [DataMember]
        public string SubjectDescriptive { get; set; }

        [DataMember]
        public IEnumerable<CreatedActionDescriptor> CreatedActions { get; set; }

        /// <summary>
        /// HasError is a separate property; nothing in this class ties it to Errors being
        /// non-empty.
        /// </summary>
        [DataMember]
        public bool HasError { get; set; }

        [DataMember]
        public List<string> Paths { get; set; }

        [DataMember]
        public List<string> Errors { get; set; }
    }
}
