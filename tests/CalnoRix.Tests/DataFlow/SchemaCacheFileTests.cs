using System;
using System.IO;
using System.Text;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // The activity schema's cache file: the descriptor is read back as saved, and a file whose
    // content no longer matches its checksum is refused.
    public class SchemaCacheFileTests
    {
        [Fact]
        public void ASavedSchemaLoadsBackAndAnAlteredFileIsRefused()
        {
            var path = Path.GetTempFileName();
            var serializer = new JsonFileSerializer<ZalriVioSchemaDescriptor>();
            var schema = ZalriVioSchemaDescriptor.Empty;
            schema.SchemaVersion = new Version(3, 1);

            serializer.Serialize(schema, path);
            Assert.Equal(new Version(3, 1), serializer.Deserialize(path).SchemaVersion);

            var envelope = JObject.Parse(File.ReadAllText(path, Encoding.Unicode));
            envelope["Content"] = envelope["Content"].ToString().Replace("3.1", "3.2");
            File.WriteAllText(path, envelope.ToString(), Encoding.Unicode);
            Assert.Throws<InvalidDataException>(() => serializer.Deserialize(path));
            File.Delete(path);
        }
    }
}
