using System.Reflection;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using ZalriVio.Common.Enums;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.AgentsManagement
{
    // The monitor sends each agent configuration as one gRPC update: the header fields, then the
    // settings block that the configuration's type selects.
    public class AgentConfigurationMappingTests
    {
        [Fact]
        public void OutboundSettingTravelsInTheOutboundBlockOfTheUpdate()
        {
            var module = new AgentConfigurationUpdateModule
            {
                Type = AgentConfigurationType.OutboundConnection,
                LastModified = 42,
                ConfigurationElement = new OutboundConnectionSettings
                {
                    Type = AgentConfigurationType.OutboundConnection,
                    LastModified = 42,
                    OutboundEnabled = true
                }
            };
            var type = typeof(AgentConfigurationUpdateModule).Assembly.GetType("FolderTreeSync.AgentConfigurationMappingExtensions", true);
            var toData = type.GetMethod("ToUpdateModuleData", BindingFlags.Static | BindingFlags.Public);

            var data = (AgentConfigurationUpdateModuleData)toData.Invoke(null, new object[] { module });

            Assert.Equal(AgentConfigurationUpdateModuleData.ConfigurationElementOneofCase.OutboundConnectionSettings, data.ConfigurationElementCase);
            Assert.True(data.OutboundConnectionSettings.OutboundEnable);
            Assert.Equal(3, data.OutboundConnectionSettings.Type);
            Assert.Equal(string.Empty, data.FolderId);
        }
    }
}
