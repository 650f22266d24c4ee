using System;
using System.IO;
using System.Linq;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using Xunit;

namespace CalnoRix.Tests.Schema
{
    // A table described with the table builder, customised and applied by the schema factory;
    // records of it hold their fields by its descriptors.
    public class RecordSchemaTests
    {
        private const string Table = "TestHosts";

        private sealed class TestFactory : ZalriVioSchemaFactory
        {
            public TestFactory()
            {
                Factory = this;
            }

            protected override void InitCustomizations()
            {
                ReplaceFieldType(Table, "Booted", typeof(DateTime), new DateTimeFieldAdapter());
                AddPropertyGetter(Table, "Label", new LabelGetterBuilder());
            }
        }

        private sealed class LabelGetterBuilder : IPropertyGetterBuilder
        {
            public IPropertyGetter BuildGetter(CacheCreationContext context)
            {
                return new LabelGetter((context as RecordContext)?.Record);
            }
        }

        private sealed class LabelGetter : IPropertyGetter
        {
            private readonly TestRecord record;

            public LabelGetter(TestRecord record)
            {
                this.record = record;
            }

            public object GetPropertyValue()
            {
                return record == null ? null : record.Properties["Name"].Value + "/" + record.Properties["Cores"].Value;
            }
        }

        private sealed class RecordContext : CacheCreationContext
        {
            public TestRecord Record;
        }

        private sealed class TestRecord : ZalriVioBaseRecord
        {
            public TestRecord(string id)
            {
                TableName = Table;
                ObjectGuid = id;
                Properties = CreateProperties();
                Properties.CreateDefualtValues(new RecordContext { Record = this });
            }
        }

        static RecordSchemaTests()
        {
            var builder = new ZalriVioTableBuilder { TableName = Table }
                .AppendField("ObjectGuid", null, null, null, SchemaRole.Key)
                .AppendField("Name", typeof(string), "Host name")
                .AppendField("Cores", typeof(int))
                .AppendField("Booted", typeof(string))
                .AppendField("CPU", typeof(PerfData))
                .AppendField("Label");
            ZalriVioSchemaFactory.Schema.Add(builder.Table);
            new TestFactory().BuildSchema();
        }

        [Fact]
        public void RecordSetsAndReadsFieldsOfTheTableTheFactoryDescribes()
        {
            var table = ZalriVioSchemaFactory.Schema[Table];
            Assert.Equal(new[] { "ObjectGuid", "Name", "Cores", "Booted", "CPU", "Label" }, table.ColumnNames);
            Assert.Equal("Host name", table["Name"].Header);
            Assert.True(table["ObjectGuid"].IsPrimaryKey);
            Assert.True(table["CPU"].IsCounter);
            Assert.Equal(typeof(DateTime), table["Booted"].ColumnType);
            Assert.True(table["Label"].IsVirtual);

            var record = new TestRecord("r1");
            var data = new ZalriVioRecordData(Table, "r1");
            data.AddOrUpdateProperty("Name", "h1");
            data.AddOrUpdateProperty("Cores", 8);
            data.AddOrUpdateProperty("CPU", 42.5f);
            var changed = record.UpdateData(data);

            Assert.Equal(new[] { "Name", "Cores", "CPU" }, changed);
            Assert.Equal("h1/8", record.Properties["Label"].Value);
            Assert.Equal(42.5f, ((PerfData)record.Properties["CPU"].Value).fCurrentValue);

            var sent = record.GetRecordData();
            Assert.Equal("r1", sent.RecordId);
            Assert.Equal(8, sent.GetProperty("Cores"));
            Assert.IsType<Int32Update>(sent.Properties.GetProperty("Cores"));
            Assert.False(sent.HasProperty("Label"));
        }

        [Fact]
        public void ValuesAreConvertedToTheFieldTypeAndMisfitsLeaveTheValue()
        {
            var record = new TestRecord("r2");
            var cores = record.Properties["Cores"];

            Assert.True(cores.RecieveInformationUpdate("12", null).HasUpdate);
            Assert.Equal(12, cores.Value);
            Assert.False(cores.RecieveInformationUpdate("twelve", null).HasUpdate);
            Assert.False(cores.RecieveInformationUpdate(12L, null).HasUpdate);
            Assert.Equal(12, cores.Value);

            Assert.True(record.Properties["Booted"].RecieveInformationUpdate("2024-03-01 10:00:00", null).HasUpdate);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), record.Properties["Booted"].Value);

            Assert.Throws<FormatException>(() => new Int32Update().SetValue("x"));
            Assert.Null(new Int32Update { Value = null }.InnerValue);
        }

        [Fact]
        public void MissingFieldsAreIgnoredOrGiveDefaults()
        {
            var record = new TestRecord("r3");
            var data = new ZalriVioRecordData(Table, "r3");
            data.AddOrUpdateProperty("NoSuchField", 1);
            data.AddOrUpdateProperty("Name", "h3");

            Assert.Equal(new[] { "Name" }, record.UpdateData(data));
            Assert.Null(record.Properties["NoSuchField"]);
            Assert.Equal("none", data.GetPropertyValueOrDefault("Other", "none"));
            Assert.Null(data.GetProperty("Other"));
            Assert.Null(ZalriVioSchemaFactory.Schema[Table]["Other"]);
            Assert.Null(ZalriVioSchemaFactory.Schema["NoSuchTable"]);
            Assert.Null(ZalriVioSchemaFactory.Factory.TryCreatePropertyCollection("NoSuchTable"));
        }

        [Fact]
        public void CounterKeepsBoundedHistoryAndTakesTagsFromRequests()
        {
            var record = new TestRecord("r4");
            var cpu = record.Properties["CPU"];
            var counter = (PerfData)cpu.Value;
            counter.HistorySize = 3;

            foreach (var v in new[] { 1f, 5f, 3f, 9f })
            {
                cpu.RecieveInformationUpdate(v, null);
            }

            Assert.Equal(new[] { 5f, 3f, 9f }, counter.HistorySamples.Select(h => h.Value));
            Assert.Equal(9f, counter.fMaxInHistory);
            Assert.Equal(1f, counter.fMinValue);
            Assert.Equal(1f, counter._oLastRemovedFromQueue.Value);

            cpu.RecieveInformationUpdate(PerfCounterUpdateRequest.NA, null);
            Assert.True(counter.IsDisabled());
            Assert.Equal("N/A", counter.ToString());
        }

        [Fact]
        public void RecordDataTravelsAndComesBackInTheFieldsForm()
        {
            var booted = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Local);
            var data = new ZalriVioRecordData(Table, "r5");
            data.AddOrUpdateProperty("Booted", booted);
            data.AddOrUpdateProperty("Tags", new[] { "a", "b" });
            data.AddOrUpdateProperty("Agg", new SumAndCount { Sum = 330, Count = 6 });

            data.PrepareUpdatesForSerializations();
            Assert.Equal(DateTimeKind.Utc, ((DateTime)data.GetProperty("Booted")).Kind);

            ZalriVioRecordData back;
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, data);
                stream.Position = 0;
                back = ProtoBuf.Serializer.Deserialize<ZalriVioRecordData>(stream);
            }
            back.PrepareUpdatesAfterDeserializations();

            Assert.Equal(booted, (DateTime)back.GetProperty("Booted"));
            Assert.Equal(new[] { "a", "b" }, (string[])back.GetProperty("Tags"));
            Assert.Equal(55f, ((SumAndCount)back.GetProperty("Agg")).Sum / ((SumAndCount)back.GetProperty("Agg")).Count);
        }
    }
}
