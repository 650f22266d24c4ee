using System.Reflection;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Client.AgentConfiguration;
using CalnoRix.ZalriVio.CoreComponents.AgentConfigurationModels;
using CalnoRix.ZalriVio.CoreComponents.Extentions;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.AgentsManagement
{
    // The outbound switch of the agent settings reaches the agents as the outbound block of the
    // gRPC configuration update that the monitor sends for a folder.
    public class AgentConfigurationMappingTests
    {
        [Fact]
        public void OutboundSwitchTravelsInTheOutboundBlockOfTheFoldersUpdate()
        {
            var provider = new OutboundEngineAgentConfigurationProvider();
            provider.LoadConfiguration(new OutboundConnectionAgentConfigurationModel(42, true).ToAgentConfiguration());
            var module = provider.GetAgentConfigurationByFolderId("folder-1");
            var type = typeof(AgentConfigurationUpdateModule).Assembly.GetType("FolderTreeSync.AgentConfigurationMappingExtensions", true);
            var toData = type.GetMethod("ToUpdateModuleData", BindingFlags.Static | BindingFlags.Public);

            var data = (AgentConfigurationUpdateModuleData)toData.Invoke(null, new object[] { module });

            Assert.Equal(AgentConfigurationUpdateModuleData.ConfigurationElementOneofCase.OutboundConnectionSettings, data.ConfigurationElementCase);
            Assert.True(data.OutboundConnectionSettings.OutboundEnable);
            Assert.Equal(42, data.OutboundConnectionSettings.LastModified);
            Assert.Equal(3, data.Type);
        }
    }
}
