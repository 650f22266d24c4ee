using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Formatters;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using ValueMappingInfo = CalnoRix.ZalriVio.Uploader.ValueMappingInfo;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // An activity column whose values the schema maps is written with the mapped value, through
    // the format provider's formatter for that entity field; other fields keep the default one.
    public class ActivityValuesMappingTests
    {
        [Fact]
        public void AMappedColumnIsWrittenWithItsMappedValue()
        {
            var provider = new ActivityFormatProvider();
            provider.AddCustomFormatter("VMs", "vmToolsState", new ActivityFormatterValuesMapping(provider));
            var col = new InputColumnMap
            {
                Name = "vmToolsState",
                ValuesMapping = new Dictionary<string, ValueMappingInfo> { { "toolsOk", new ValueMappingInfo("toolsOk", "Running") } }
            };

            var formatter = provider.GetFormatter("vms", "VMTOOLSSTATE");

            Assert.Equal("\"Running\"", formatter.GetValueString("toolsOk", col));
            Assert.Equal("\"toolsOld\"", formatter.GetValueString("toolsOld", col));
            Assert.Same(provider.DefaultFormatter, provider.GetFormatter("VMs", "sName"));
        }
    }
}
