using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    /// <summary>
    /// Definition of a probe rule with its endpoints, applications and logs. Name, Description and
    /// EmailAddress are not required by the factory and may be null.
    /// </summary>
    public class ProbeRule
    {
        #region Factory Method

        /// <summary>
        /// Create a new ProbeRule object.
        /// </summary>
        public static ProbeRule CreateProbeRule(int ID, System.DateTimeOffset executionTime, int lifecycleState, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            // The factory sets only the non-nullable values; ProbeRuleEndpoints,
            // ProbeRuleApplications and ProbeLogs remain null, so check before iterating or adding
            // to them.
            ProbeRule probeRule = new ProbeRule();
            probeRule.Id = ID;
            probeRule.ExecutionTime = executionTime;
            // LifecycleState is a plain int with no range check, so any value passed in is stored
            // as is.
            probeRule.LifecycleState = lifecycleState;
            // CreatedDate and ModifiedDate are taken as given; nothing here keeps ModifiedDate at
            // or after CreatedDate or updates it when other properties change.
            probeRule.CreatedDate = createdDate;
            probeRule.ModifiedDate = modifiedDate;
            return probeRule;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public int Id
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string Name
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string Description
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public System.DateTimeOffset ExecutionTime
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public string EmailAddress
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public int LifecycleState
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public System.DateTimeOffset CreatedDate
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public System.DateTimeOffset ModifiedDate
        {
            get;
            set;
        }

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public List<ProbeRuleEndPoint> ProbeRuleEndpoints
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public List<ProbeRuleApplication> ProbeRuleApplications
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public List<ProbeLog> ProbeLogs
        {
            get;
            set;
        }

        #endregion

    }
}
