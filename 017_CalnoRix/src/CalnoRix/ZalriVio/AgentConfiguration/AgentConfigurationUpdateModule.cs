using System;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.AgentConfiguration
{
    /// <summary>
    /// One configuration sent to an agent: its kind, the folder it was taken for, when it last
    /// changed and the settings themselves.
    /// </summary>
    [Serializable]
    public class AgentConfigurationUpdateModule
    {
        public AgentConfigurationType Type { get; set; }

        public string FolderId { get; set; }

        public long LastModified { get; set; }

        public BaseAgentConfiguration ConfigurationElement { get; set; }
    }
}
