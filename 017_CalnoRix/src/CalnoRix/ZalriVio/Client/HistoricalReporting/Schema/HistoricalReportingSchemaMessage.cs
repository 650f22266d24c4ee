/*
 * Carries schema content with a checksum. Content uses RawConverter, so it is written as raw JSON
 * rather than as a quoted string and read back as JSON text.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class HistoricalReportingSchemaMessage
    {
        private string _content;
        private string _checkSum;

        public HistoricalReportingSchemaMessage()
        { }

        [JsonConverter(typeof(RawConverter))]
        public string Content
        {
            get => _content;
            set => _content = value;
        }

        public string CheckSum
        {
            get => _checkSum;
            set => _checkSum = value;
        }
    }
}
