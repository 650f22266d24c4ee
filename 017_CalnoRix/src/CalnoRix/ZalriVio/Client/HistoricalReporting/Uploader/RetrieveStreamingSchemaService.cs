/*
 * Fetches the schema message from a streaming schema client and hands it to the base class for
 * checksum validation and unpacking. The async client call is run synchronously on the thread pool
 * through AsyncHelper with CancellationToken.None, so the call cannot be cancelled. The class owns
 * the client and releases it once through the standard dispose pattern.
 */
using System;
using ZalriVio.Client.Base;
using ZalriVio.StreamingSchema.Clients;
using ZalriVio.StreamingSchema.Contracts;
using CalnoRix.Core.CalnoRix.Async;
using System.Threading;
using System.Net;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class RetrieveStreamingSchemaService : RetrieveSchemaServiceBase, IDisposable
    {
        private readonly IStreamingSchemaClient _schemaService;
        private bool _isDisposed;

        /// <summary>
        /// Without a converter, a default JSON converter with no custom converters is used.
        /// </summary>
        public RetrieveStreamingSchemaService(IStreamingSchemaClient schemaService, IDataConverter dataConverter = null)
        : base(dataConverter??new JsonDataConverter(), log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.RetrieveStreamingSchemaService"))
        {
            _schemaService = schemaService;
        }

        protected override string GetSchema(string monitorVersion, string orgId, string jwt)
        {
            return AsyncHelper.RunThreadPoolHack(() => InternalGetSchema(monitorVersion, orgId, jwt), CancellationToken.None).Data;
        }

        async private System.Threading.Tasks.Task<ServiceResponse<string>> InternalGetSchema(string monitorVersion, string orgId, string jwt)
        {
            // Adds TLS 1.2 and 1.3 to the process-wide protocol set on every call and leaves any
            // protocols already enabled in place.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12
                | SecurityProtocolType.Tls13;

            // The token is stored on the client itself rather than on the request, before the
            // request is sent.
            _schemaService.Jwt = jwt;
            StreamingSchemaRequest request = new StreamingSchemaRequest { MonitorVer = monitorVersion, OrgId = orgId };
            return await _schemaService.GetSchema(request);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // On the finalizer path the client is not touched, since managed objects may already
            // have been finalized.
            if (disposing)
            {
                _schemaService?.Dispose();
            }

            _isDisposed = true;
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~RetrieveStreamingSchemaService()
        {
            Dispose(false);
        }
    }
}
