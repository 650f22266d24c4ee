using System;

namespace Cloud.Obrotro.Monitor.Model
{
    /// <summary>
    /// Links one probe rule to one application. Only RuleId is set by the factory; ApplicationId
    /// stays null until assigned, so callers must handle a rule link with no application.
    /// </summary>
    public class ProbeRuleApplication
    {
        #region Factory Method

        /// <summary>
        /// Create a new ProbeRuleApplication object.
        /// </summary>
        public static ProbeRuleApplication CreateProbeRuleApplication(int ruleId)
        {
            // The navigation properties ProbeRule and Application are left null here and are not
            // kept in step with RuleId or ApplicationId by this class.
            ProbeRuleApplication probeRuleApplication = new ProbeRuleApplication();
            probeRuleApplication.RuleId = ruleId;
            return probeRuleApplication;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public int RuleId
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public Nullable<System.Guid> ApplicationId
        {
            get;
            set;
        }

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ProbeRule ProbeRule
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public Application Application
        {
            get;
            set;
        }

        #endregion

    }
}
