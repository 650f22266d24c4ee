using System.Reflection;
using Google.Protobuf;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Client.AgentConfiguration;
using CalnoRix.ZalriVio.CoreComponents.AgentConfigurationModels;
using CalnoRix.ZalriVio.CoreComponents.Extentions;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.AgentsManagement
{
    // The outbound switch of the agent settings reaches the agents as the outbound block of the
    // gRPC configuration update that the monitor sends for a folder; the browser tab settings
    // reach them whole, an extension id left unset arriving unset.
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

        [Fact]
        public void BrowserTabSettingsWithAnUnsetExtensionIdReachTheAgent()
        {
            var provider = new ChromiumDataCollectionEngineAgentConfigurationProvider();
            provider.LoadConfiguration(new ChromiumDataCollectionAgentConfigurationModel(7, true, 9222, "http://localhost", 30, "chrome-ext", null).ToAgentConfiguration());
            var toData = typeof(AgentConfigurationUpdateModule).Assembly.GetType("FolderTreeSync.AgentConfigurationMappingExtensions", true).GetMethod("ToUpdateModuleData", BindingFlags.Static | BindingFlags.Public);
            var fromData = typeof(AgentConfigurationUpdateModule).Assembly.GetType("paServer.Communication.Core.Grpc.Callback.DataMapping.AgentConfigurationUpdateMapping", true).GetMethod("ToAgentConfigurationUpdateModule", BindingFlags.Static | BindingFlags.Public);

            var sent = (AgentConfigurationUpdateModuleData)toData.Invoke(null, new object[] { provider.GetAgentConfigurationByFolderId("folder-1") });
            var received = (ChromiumDataCollectionConnectionSettings)((AgentConfigurationUpdateModule)fromData.Invoke(null, new object[] { AgentConfigurationUpdateModuleData.Parser.ParseFrom(sent.ToByteArray()) })).ConfigurationElement;

            Assert.Equal(("http://localhost", "chrome-ext", 9222u), (received.ListenerUrl, received.ChromeExtensionId, received.ListenerPortNumber));
            Assert.Null(received.EdgeExtensionId);
        }
    }
}
