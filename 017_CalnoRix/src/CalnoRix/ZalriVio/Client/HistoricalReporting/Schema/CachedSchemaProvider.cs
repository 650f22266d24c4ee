/*
 * Supplies the activity schema for one organization. It first asks a retrieval service for the
 * current descriptor and, when one comes back, writes it to the file cache; otherwise it falls
 * back to the cached copy. Each stage is reported to the Splunk logger as a schema_status value.
 * Disposing the provider also disposes the retrieval service.
 */
using log4net;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class CachedSchemaProvider : ActivitySchemaProviderBase, ISchemaProvider, IDisposable
    {
        private readonly ISchemaRequestParamsProvider _requestParamsProvider;
        private readonly IRetrieveSchemaDockerService _schemaRetrievalService;
        private readonly StreamingSplunkLogger _splunkLogger;
        private readonly string _organizationId;
        private bool _isDisposed;

        /// <summary>
        /// The base cache name is the postfix followed by the organization id, so postfix "schema_"
        /// and organization "42" give "schema_42", and organizations do not share a file.
        /// </summary>
        public CachedSchemaProvider(ISchemaRequestParamsProvider requestParamsProvider
                                    , IRetrieveSchemaDockerService schemaService
                                    , string uniqueSchemaFilePostFix
                                    , string organizationId
                                    , StreamingSplunkLogger splunkLogger
                                    )
            : base($"{uniqueSchemaFilePostFix}{organizationId}", LogManager.GetLogger("CalnoRix.ZalriVio.Client.HistoricalReporting.Schema.ActivityOnlineSchemaProvider"))
        {
            _requestParamsProvider = requestParamsProvider;
            _schemaRetrievalService = schemaService;
            _splunkLogger = splunkLogger;
            _organizationId = organizationId;
        }

        public string OrganizationId => _organizationId;
     
        /// <summary>
        /// Never throws. On any failure it returns ZalriVioSchemaDescriptor.Empty after logging and
        /// reporting status "empty".
        /// </summary>
        public ZalriVioSchemaDescriptor GetSchema()
        {
            try
            {
                _log.Debug("GetSchema called");
                var schema = default(ZalriVioSchemaDescriptor);
                if (_schemaRetrievalService != null)
                {
                    _log.Debug("GetSchema trying to RetrieveSchema from schemaService");
                    reportSchemaStatus("retrieving");
                    schema = _schemaRetrievalService
                                .RetrieveSchema(_requestParamsProvider.MonitorVersion, this.OrganizationId, _requestParamsProvider.JWT);

                    // A null result from the service counts as no schema and falls through to the
                    // cache rather than failing.
                    if (schema != null)
                    {
                        _log.Debug("GetSchema::schema retrieved from schemaService");
                        reportSchemaStatus("retrieved");
                        // Saving before returning keeps the cache current, so a later failed
                        // retrieval still finds this descriptor on disk.
                        SaveSchemaDescriptor(schema);
                        _log.Debug("GetSchema::schema from schemaService has been saved to catch and will be returned to caller.");
                        reportSchemaStatus("saved");
                        return schema;
                    }
                }

                _log.Debug("GetSchema trying to load the schema from cache");
                reportSchemaStatus("loading_from_cache");
                // The out value holds the raw loaded descriptor even when the return is Empty; it
                // is not used here.
                schema = loadSchemaBasedOnConfig(out var schema2Return);
                // This status is reported even when the cache yielded Empty, so on its own it does
                // not mean a usable schema.
                reportSchemaStatus("loaded_from_cache");
                return schema ?? ZalriVioSchemaDescriptor.Empty;
            }
            catch (Exception e)
            {
                _log.Error("Unexpected error occurred during load activity schema.", e);
                // The note is attached to the exception so that the status report below carries
                // it.
                e.Data.Add("error_info", "Unexpected error occurred during load activity schema.");
                reportSchemaStatus("empty", e);
                return ZalriVioSchemaDescriptor.Empty;
            }
        }

        private void reportSchemaStatus(string status, Exception err = null)
        {
            // The status travels as a name/value pair; err is null on every call except the
            // failure path in GetSchema.
            var statusDescriptor = Tuple.Create("schema_status", (object)status);
            _splunkLogger.ReportSchemaStatusError(err, statusDescriptor);

        }

        private ZalriVioSchemaDescriptor loadSchemaBasedOnConfig(out ZalriVioSchemaDescriptor activityAnalyzerSchemaDescriptor)
        {
            activityAnalyzerSchemaDescriptor = LoadSchemaDescriptor();
            // A descriptor counts as valid only if it exists and has a SchemaVersion; anything
            // else is logged and replaced by Empty.
            if (activityAnalyzerSchemaDescriptor?.SchemaVersion != null)
                return activityAnalyzerSchemaDescriptor;

            _log.Error("LoadSchemaDescriptor failed");
            return ZalriVioSchemaDescriptor.Empty;
        }


        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            // Managed members are touched only on explicit disposal; when called from the
            // finalizer, the service may already have been finalized.
            if (disposing)
            {
                _schemaRetrievalService?.Dispose();
            }

            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the cleanup it would do has already run.
            GC.SuppressFinalize(this);
        }

        ~CachedSchemaProvider()
        {
            Dispose(false);
        }
    }
}
