/*
 * Base for schema retrieval, where a subclass supplies the serialized message and this class
 * checks and unpacks it. RetrieveSchema calls the abstract GetSchema and deserializes the result
 * as a HistoricalReportingSchemaMessage. It then recomputes a hash of the message's Content using
 * Unicode encoding and compares it ordinally with CheckSum. Only on a match is Content
 * deserialized into a ZalriVioSchemaDescriptor. Every failure returns null and is logged;
 * exceptions from GetSchema and checksum mismatches are also reported through the streaming
 * logger.
 */
using System;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Client.Converters;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using System.IO;
using System.Text;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.Components;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public abstract class RetrieveSchemaServiceBase : IRetrieveSchemaDockerService, IDisposable
    {
        private readonly IDataConverter _dataConverter;
        private readonly ILog _log;

        private readonly CacheHashCalculator _cacheHashCalculator = new CacheHashCalculator();
        private readonly StreamingSplunkLogger _splunkLogger = new StreamingSplunkLogger();

        /// <summary>
        /// Subclasses return the serialized message; an empty result makes RetrieveSchema return
        /// null without logging an error.
        /// </summary>
        protected abstract string GetSchema(string monitorVersion, string orgId, string jwt);

        protected RetrieveSchemaServiceBase(IDataConverter dataConverter, ILog log)
        {
            _dataConverter = dataConverter;
            _log = log;
        }

        public ZalriVioSchemaDescriptor RetrieveSchema(string monitorVersion, string orgId, string jwt)
        {
            _log.Debug("RetrieveSchema called monitorVersion=" + monitorVersion + ", orgId=" + orgId);
            try
            {
                // The jwt is passed straight through and is left out of the debug line above.
                string schemaJsonCompressed = GetSchema(monitorVersion, orgId, jwt);
                if (!schemaJsonCompressed.IsNullOrEmpty())
                {
                    return createSchemaDescriptorFromJsonString(schemaJsonCompressed);
                }
            }
            catch (Exception e)
            {
                const string errorInfo = "An error occurred while getting schema descriptor.";
                _log.Error(errorInfo, e);
                var pair = Tuple.Create<string, object>("error_info", errorInfo);
                _splunkLogger.ReportSchemaStatusError(e, pair);
            }
            return null;
        }

        private ZalriVioSchemaDescriptor createSchemaDescriptorFromJsonString(string compressedResponseJson)
        {
            var result = ZalriVioSchemaDescriptor.Empty;
            try
            {
                var response = _dataConverter.Deserialize<HistoricalReportingSchemaMessage>(compressedResponseJson);
                // Content is hashed as UTF-16 text and compared ordinally, so the sender must
                // compute CheckSum over the same encoding and match it character for character,
                // case included.
                if (string.CompareOrdinal(_cacheHashCalculator.ComputeHash(Encoding.Unicode, response.Content), response.CheckSum) != 0)
                {
                    const string errorInfo = "BuildSchema HistoricalReportingSchemaMessage.CheckSum was found invalid";
                    _log.ErrorFormat(errorInfo);
                    _splunkLogger.ReportSessionStatusError<string>(new Exception(errorInfo), errorInfo, null);
                    return null;
                }

                // Content holds the descriptor as a second, nested JSON string and is deserialized
                // with the same converter.
                return _dataConverter.Deserialize<ZalriVioSchemaDescriptor>(response.Content);
            }
            catch (Exception e)
            {
                _log.Error("Unexpected error during get schema.", e);
            }

            return null;
        }

        public abstract void Dispose();
    }
}
