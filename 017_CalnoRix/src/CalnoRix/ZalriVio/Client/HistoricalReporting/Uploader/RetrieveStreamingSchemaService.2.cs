using System;
using log4net;
using System.Threading.Tasks;
using CalnoRix.Core.CalnoRix.Async;
using ZalriVio.StreamingSchema.Clients;
using ZalriVio.StreamingSchema.Contracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    /// <summary>
    /// Implements the operations to get the data of the schema from streaming service
    /// </summary>
    public class RetrieveStreamingSchemaService : RetrieveSchemaServiceBase, IDisposable
    {
        private readonly IStreamingSchemaClient _schemaService;
        private bool _disposed;

        /// <summary>
        /// Constructor to receive an instance of a schema service object
        /// </summary>
        /// <param name="schemaService">The schema service object</param>
        /// <param name="dataConverter">The converter for the schema data. If null, the default will be JsonDataConverter</param>
        public RetrieveStreamingSchemaService(IStreamingSchemaClient schemaService, IDataConverter dataConverter = null)
            : base(dataConverter ?? new JsonDataConverter(),
            LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType))
        {
            _schemaService = schemaService;
        }

        /// <summary>
        /// Blocks the caller until the async fetch finishes and returns only the Data of the
        /// service response, so the response's status or error details are not passed on from here.
        /// </summary>
        protected override string GetSchema(string monitorVersion, string orgId, string jwt)
        {
            return AsyncHelper.RunThreadPoolHack(async () => await GetSchemaAsync(monitorVersion, orgId, jwt)).Data;
        }

        private async System.Threading.Tasks.Task<global::ZalriVio.Client.Base.ServiceResponse<string>> GetSchemaAsync(string monitorVersion, string orgId, string jwt)
        {
            // The OR adds TLS 1.2 and 1.3 to whatever protocols are already enabled process-wide
            // instead of replacing them, so other connections keep their settings.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;
            // The token is set on the shared client right before each call, so every request
            // carries the jwt passed to that call.
            _schemaService.Jwt = jwt;
            var request = new StreamingSchemaRequest { MonitorVer = monitorVersion, OrgId = orgId };
            return await _schemaService.GetSchema(request);
        }

        #region IDisposable(Pattern)

        /// <summary>
        /// Only the managed client is released, and only when called from Dispose(); from the
        /// finalizer it is left alone because it may already have been finalized. The flag makes
        /// repeated calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _schemaService?.Dispose();
            }

            _disposed = true;
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        ~RetrieveStreamingSchemaService()
        {
            Dispose(false);
        }
        #endregion
    }
}
