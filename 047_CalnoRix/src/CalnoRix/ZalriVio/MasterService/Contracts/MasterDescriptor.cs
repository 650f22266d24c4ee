/*
 * Serializable record describing a notifier: monitor flag, description, client and monitor ids,
 * and a numeric start time.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.MasterService.Contracts
{
    [DataContract]
    public class MasterDescriptor
    {
       
        [DataMember]
        public bool IsMonitor
        {
            get;
            set;
        }
     
        [DataMember]
        public string NotifierDescription
        {
            get;
            set;
        }

        [DataMember]
        public string ClientId
        {
            get;
            set;
        }

        [DataMember]
        public Guid MonitorId
        {
            get;
            set;
        }

        [DataMember]
        public long StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a fresh instance on each read, so callers can change the result without affecting
        /// others.
        /// </summary>
        public static MasterDescriptor Empty {
            get { return new MasterDescriptor(); }
        }
        /// <summary>
        /// A public field without DataMember, so DataContractSerializer leaves it out of messages.
        /// </summary>
        public bool IsOfflineNotation;
        
    }
}
