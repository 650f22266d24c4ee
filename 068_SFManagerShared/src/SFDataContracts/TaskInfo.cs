using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SFDataContracts
{
    /// <summary>
    /// This class defines a task to create on SF
    /// </summary>
    [DataContract]
    public class TaskInfo 
    {
        /// <summary>
        /// Initialize a TaskInfo
        /// </summary>
        public TaskInfo()
        {

        }

        /// <summary>
        /// Initialize a TaskInfo
        /// </summary>
        /// <param name="sMailSubject">Subject of the task</param>
        /// <param name="sMailBody">Description of the task</param>
        /// <param name="envGuid">Env Guid</param>
        /// <param name="envSFId">SF account id</param>
        /// <param name="userGuid">User's global identifer</param>
        /// <param name="userSFObjectId">User's SF Id</param>
        /// <param name="isClosed">Whether the task is closed</param>
        public TaskInfo(string sMailSubject, string sMailBody, Guid envGuid, string envSFId, Guid userGuid, 
                    string userSFObjectId, bool isClosed)
        {
            // The envSFId and userSFObjectId arguments land in AccountId and ContactId, while the
            // Guids go to EnvId and UserId. Keep the order when adding parameters, since several
            // are strings and a swap would still compile.
            EnvId = envGuid;
            // FailureCount, LastStatus, LastMessage and RetentionTime are not set here. A new task
            // starts with zero failures, null status and message, and DateTime.MinValue as
            // retention, until the retry flow fills them.
            IsClosed = isClosed;
            Description = sMailBody;
            Subject = sMailSubject;
            AccountId = envSFId;
            // CreationDate is local server time from DateTime.Now, not UTC, so comparisons with
            // RetentionTime or other stored dates must use the same clock.
            CreationDate = DateTime.Now;
            ContactId = userSFObjectId;
            UserId = userGuid;
        }

        /// <summary>
        /// Env Guid
        /// </summary>
        [XmlAttribute, DataMember]   
        public Guid EnvId { get; set; }
        /// <summary>
        /// Did task get closed
        /// </summary>
        [DataMember, XmlAttribute]
        public bool IsClosed { get; set; }
        /// <summary>
        /// Description about the task
        /// </summary>
        [DataMember, XmlAttribute]
        public string Description { get; set; }
        /// <summary>
        /// Subject
        /// </summary>
        [DataMember, XmlAttribute]
        public string Subject { get; set; }
        /// <summary>
        /// SF account id
        /// </summary>
        [DataMember, XmlAttribute] 
        public string AccountId { get; set; }
        /// <summary>
        /// User's global identifer
        /// </summary>
        [XmlAttribute, DataMember]
        public Guid UserId { get; set; }     
        /// <summary>
        /// User's SF Id
        /// </summary>
        [XmlAttribute, DataMember]
        public string ContactId { get; set; }
        
        /// <summary>
        /// Creation date of task
        /// </summary>
        [DataMember, XmlAttribute]
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Failure count so far
        /// </summary>
        [DataMember, XmlAttribute]
        public int FailureCount { get; set; }
        /// <summary>
        /// Last failure status
        /// </summary>
        [XmlAttribute, DataMember]
        public string LastStatus { get; set; }
        /// <summary>
        /// Last failure message
        /// </summary>
        [XmlAttribute, DataMember]
        public string LastMessage { get; set; }
        /// <summary>
        /// Until when, we need to retry for this failure
        /// </summary>
        [DataMember, XmlAttribute]
        public DateTime RetentionTime { get; set; }
    }
}
