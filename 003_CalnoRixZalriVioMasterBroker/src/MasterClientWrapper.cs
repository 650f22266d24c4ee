/*
 * Presents a synchronous facade over an asynchronous master broker client, for callers that can't
 * await. Each of the six operations stores the caller's token on the one shared client, blocks on
 * the async call through AsyncContext.Run, and returns the payload's Data if the call has one.
 * Every call logs a start and a finish line tagged with a new local GUID. On failure the non-site
 * methods log elapsed time and, for protobuf client errors, the status code and error details,
 * while the site methods log only the exception. Every failure is rethrown. Disposing the wrapper
 * disposes the client it created.
 */
using ZalriVio.Client.Base;
using ZalriVio.MasterBroker.Clients;
using ZalriVio.MasterBroker.Contracts;
using System;
using System.Net;
using System.Diagnostics;
using log4net;
using Nito.AsyncEx;

namespace CalnoRix.ZalriVio.MasterBroker
{
    public class MasterClientWrapper : IMasterServiceWrapper, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and reused by every operation, so the token set by one
        /// call stays on it until the next call replaces it.
        /// </summary>
        private readonly MasterBrokerClient _client;
        /// <summary>
        /// Makes repeated Dispose calls no-ops after the first.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// The orgId and callerId given here apply to every request made through this instance;
        /// only the token varies per call.
        /// </summary>
        public MasterClientWrapper(string url, IWebProxy webProxy, Guid? orgId, string callerId)
        {
            _client = new MasterBrokerClient(url, webProxy, null, orgId, null);
            _client.CallerId = callerId;
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(MasterClientWrapper));
        public CheckMasterBrokerStatusResponse CheckMasterStatus(CheckMasterBrokerStatusRequest request, string jwt)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // Used only in this method's debug lines to pair the start and finish entries; it
                // is not passed to the client.
                var correlationId = Guid.NewGuid();
                Log.Debug($"CheckMasterStatus started request={request}, corrId={correlationId}");

                // Must be assigned before the call below, because the request is sent with
                // whatever token the shared client holds at that moment.
                _client.Jwt = jwt;
                // AsyncContext.Run blocks until the task finishes, running its continuations on a
                // private single-threaded context rather than the caller's, then the response's
                // Data is unpacked.
                var response = AsyncContext.Run(async () => await _client.CheckMasterMonitor(request)).Data;
                Log.Debug($"CheckMasterStatus finished response={response}, corrId={correlationId}");

                return response;
            }
            catch (BaseProtobufClientException e)
            {
                Log.Error($"CheckMasterStatus failed. StatusCode={e.StatusCode}" +
                          $" message={e.Message} Source={e.Source} ErrorDetails={e.ErrorDetails}" +
                          $" CorrelationId={e.CorrelationId}" +
                          $"stopwatch={stopwatch.ElapsedMilliseconds} ", e);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            catch (Exception e)
            {
                // Covers every other failure, including transport errors, and records only the
                // elapsed milliseconds.
                Log.Error($"CheckMasterStatus failed. stopwatch={stopwatch.ElapsedMilliseconds}", e);
                throw;
            }
        }

        public CheckMasterBrokerStatusResponse GetMasterStatus(CheckMasterBrokerStatusRequest request, string jwt)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var correlationId = Guid.NewGuid();
                Log.Debug($"GetMasterStatus started request={request}, corrId={correlationId}");

                _client.Jwt = jwt;
                var response = AsyncContext.Run(async () => await _client.GetMasterMonitor(request)).Data;
                Log.Debug($"GetMasterStatus finished response={response}, corrId={correlationId}");

                return response;
            }
            catch (BaseProtobufClientException e)
            {
                Log.Error($"GetMasterStatus failed. StatusCode={e.StatusCode}" +
                          $" message={e.Message} Source={e.Source} ErrorDetails={e.ErrorDetails}" +
                          $" CorrelationId={e.CorrelationId}" +
                          $"stopwatch={stopwatch.ElapsedMilliseconds} ", e);
                throw;
            }
            catch (Exception e)
            {
                Log.Error($"GetMasterStatus failed. stopwatch={stopwatch.ElapsedMilliseconds}", e);
                throw;
            }
        }

        public void NotifierCheckout(CheckMasterBrokerStatusRequest request, string jwt)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var correlationId = Guid.NewGuid();
                Log.Debug($"NotifierCheckout started request={request}, corrId={correlationId}");

                _client.Jwt = jwt;
                // Nothing is returned; only completion or an exception matters here.
                AsyncContext.Run(async () => await _client.NotifierCheckout(request));

                Log.Debug($"NotifierCheckout finished corrId={correlationId}");
            }
            catch (BaseProtobufClientException e)
            {
                Log.Error($"NotifierCheckout failed. StatusCode={e.StatusCode}" +
                          $" message={e.Message} Source={e.Source} ErrorDetails={e.ErrorDetails}" +
                          $" CorrelationId={e.CorrelationId}" +
                          $"stopwatch={stopwatch.ElapsedMilliseconds} ", e);
                throw;
            }
            catch (Exception e)
            {
                Log.Error($"NotifierCheckout failed. stopwatch={stopwatch.ElapsedMilliseconds}", e);
                throw;
            }
        }

        /// <summary>
        /// Unlike the non-site methods, the site variants start no stopwatch and have no
        /// protobuf-specific catch, so their failure logs carry no timing, status code or error
        /// details.
        /// </summary>
        public CheckMasterBrokerStatusResponse SiteCheckMasterStatus(CheckMasterBrokerStatusRequest request, string jwt)
        {
            try
            {
                var correlationId = Guid.NewGuid();
                Log.Debug($"SiteCheckMasterStatus started request={request}, corrId={correlationId}");

                _client.Jwt = jwt;
                var response = AsyncContext.Run(async () => await _client.SiteCheckMasterMonitor(request)).Data;
                Log.Debug($"SiteCheckMasterStatus finished response={response}, corrId={correlationId}");

                return response;
            }
            catch (Exception e)
            {
                Log.Error("SiteCheckMasterStatus failed", e);
                throw;
            }
        }

        public CheckMasterBrokerStatusResponse SiteGetMasterStatus(CheckMasterBrokerStatusRequest request, string jwt)
        {
            try
            {
                var correlationId = Guid.NewGuid();
                Log.Debug($"SiteGetMasterStatus started request={request}, corrId={correlationId}");

                _client.Jwt = jwt;
                var response = AsyncContext.Run(async () => await _client.SiteGetMasterMonitor(request)).Data;
                Log.Debug($"SiteGetMasterStatus finished response={response}, corrId={correlationId}");

                return response;
            }
            catch (Exception e)
            {
                Log.Error("SiteGetMasterStatus failed", e);
                throw;
            }
        }

        public void SiteNotifierCheckout(CheckMasterBrokerStatusRequest request, string jwt)
        {
            try
            {
                var correlationId = Guid.NewGuid();
                Log.Debug($"SiteNotifierCheckout started request={request}, corrId={correlationId}");

                _client.Jwt = jwt;
                // A failure thrown inside Run reaches the catch below before being rethrown.
                AsyncContext.Run(async () => await _client.SiteNotifierCheckout(request));

                Log.Debug($"SiteNotifierCheckout finished corrId={correlationId}");
            }
            catch (Exception e)
            {
                Log.Error("SiteNotifierCheckout failed", e);
                throw;
            }
        }

        /// <summary>
        /// When disposing is false, managed members such as the client are left untouched; only the
        /// flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _client.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Exposes the same instance the wrapper owns. Anyone holding it must stop using it once
        /// the wrapper is disposed.
        /// </summary>
        public BaseProtobufClient Client { get { return _client; } }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object, since cleanup has already
            // happened.
            GC.SuppressFinalize(this);
        }
    }
}
