/*
 * Classifies an agent version against the console's own version and a minimum version for the
 * given extension type, and turns the unusable outcomes into exceptions.
 * GetConnectionStateAccordingToAgentVersion does the comparison. ValidateAgentVersion calls it and
 * throws AgentBWException only for the not-supported and mismatch states. IsAgentAsDataCollector
 * is an independent check on an agent record.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using System;

    using global::ZalriVio.Common.Enums;

    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Common;

    /// <summary>
    /// Holds the version checks as protected members for subclasses; it keeps no state of its own.
    /// </summary>
    public abstract class BackwardCompatibilitySupport
    {
        #region Methods

        protected void ValidateAgentVersion(Version agentVersion, ExtensionTypes extensionType)
        {
            var consoleVersion = CalnoRix.ZalriVio.Utils.Version;

            var state = this.GetConnectionStateAccordingToAgentVersion(agentVersion, extensionType);
            // Connected and Agent_Data_Collector_Version_Partial_Supported fall through without an
            // error, so callers must not expect an exception for an older but still accepted
            // agent.
            switch (state)
            {
                case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
                    throw new AgentBWException(
                        "Can not connect due to an outdated Data Collector Agent version - upgrade to get full data");

                case ExtensionConnectionState.Agent_Console_Mismatch_Version:
                    throw new AgentBWException($"Version mismatch. Console version: {consoleVersion} Agent version: {agentVersion}");
            }
        }

        protected bool IsAgentAsDataCollector(cuAgentInfo agentInfo)
        {
            // The null-conditional makes the expression a bool?, and comparing with true folds
            // null to false. The result is true only when agentInfo is not null and its AgentID is
            // not Guid.Empty.
            return !agentInfo?.AgentID.Equals(Guid.Empty) == true;
        }

        protected ExtensionConnectionState GetConnectionStateAccordingToAgentVersion(Version agentVersion, ExtensionTypes extensionType)
        {
            var agentVersionPerExtension = CalnoRix.ZalriVio.Utils.GetMinimumVersionPerExtension(extensionType);
            var consoleVersion = CalnoRix.ZalriVio.Utils.Version;

            // The order of checks matters, and the minimum test wins over the others. With minimum
            // 2.0 and console 3.0: agent 1.5 is not supported, 3.0 is connected, 3.1 is a
            // mismatch, and 2.5 is partially supported. Version treats an absent component as
            // lower than zero, so 3.0 compares below 3.0.0 and is not equal to it.
            if (agentVersion < agentVersionPerExtension)
                return ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported;

            if (agentVersion == consoleVersion)
                return ExtensionConnectionState.Connected;

            if (agentVersion > consoleVersion)
                return ExtensionConnectionState.Agent_Console_Mismatch_Version;

            return ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported;
        }
        #endregion Methods
    }

    /// <summary>Custom exception for backwards compatibility cases</summary>
    public class AgentBWException : Exception
    {
        #region Constructors

        public AgentBWException(string errMsg)
            : base(errMsg)
        {
        }

        #endregion Constructors
    }
}
