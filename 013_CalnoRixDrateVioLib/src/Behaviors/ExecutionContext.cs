using System;
using System.Security;
using System.Threading;

namespace CalnoRix.DrateVio.Lib.Behaviors
{
    /// <summary>
    /// Credentials Mode
    /// </summary>
    public enum eGarvidexCredentialType
    { //do not change numbers, these are used in the Orchestrator
        /// <summary>
        /// Numeric values are stored outside this assembly, so renumbering or reordering members
        /// breaks existing stored settings.
        /// </summary>
        Default = 0, 
        /// <summary>
        /// The Description text is what users see; the member name and value stay unchanged for
        /// stored data.
        /// </summary>
        [System.ComponentModel.Description("User Provided / inherit upon assignment")]
        UserProvided = 1 
    }
    /// <summary>
    /// Script execution context
    /// </summary>
    public enum ExecutionContext
    {
        /// <summary>
        /// Auto
        /// </summary>
        Agent = 0,
        /// <summary>
        /// May be used only on the Monitor Console (used internally by its components)
        /// </summary>
        Console=1,
        /// <summary>
        /// Underlying GARVIDEX not support for this OS
        /// </summary>
        MonitorOnly = 2,
        /// <summary>
        /// Allow Agentless execution, using method see table
        /// </summary>
        OtherComputer=3
    }
}
