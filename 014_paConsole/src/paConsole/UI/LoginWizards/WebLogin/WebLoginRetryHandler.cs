/*
 * Sends an HTTP request for web login and retries it. ExecuteAsync calls the supplied delegate,
 * logs WebException details from a failure and asks CanRetry whether to try again. AttemptRetry
 * then waits and bumps the counter before the loop repeats. Retries stop on cancellation, on a
 * failure that is not an HttpRequestException, when the constructor's time budget runs out, or
 * after 20 retries.
 */
using log4net;
using CalnoRix.Common;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace paConsole.UI.LoginWizards.WebLogin
{
    public class WebLoginRetryHandler : IRetryHandler<HttpResponseMessage>
    {
        private readonly TimeSpan _timeout;
        private readonly CancellationToken _cancellationToken;
        private ILog logger = LogManager.GetLogger
           (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The timeout argument is in minutes. The token kept here is the one CanRetry checks,
        /// separate from the token passed to ExecuteAsync.
        /// </summary>
        public WebLoginRetryHandler(int timeout, CancellationToken cancellationToken)
        {
            _timeout = TimeSpan.FromMinutes(timeout);
            _cancellationToken = cancellationToken;
        }

        public bool CanRetry(Exception exception, int count, DateTime startTime)
        {
            var cancelToken = _cancellationToken; // Get cancellation token first
            if (cancelToken.IsCancellationRequested)
            {
                return false; // If cancellation is requested, do not retry
            }
            var elapsedTime = DateTime.Now - startTime;
            logger.Debug($"ZalriVio web login: time elapsed for connection attempt: {elapsedTime} timeout is {_timeout}");
            // Only the outer exception's type counts. A failure is retried only if it is itself an
            // HttpRequestException and the whole call began no more than the timeout ago.
            return exception is HttpRequestException && elapsedTime <= _timeout;
        }

        public async Task<HttpResponseMessage> ExecuteAsync(Func<Task<HttpResponseMessage>> sendRequest, CancellationToken token)
        {
            var startTime = DateTime.Now;
            int retryCounter = 0;
            // The loop ends when this token is cancelled, and the call then throws
            // TaskCanceledException instead of returning.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    return await sendRequest();
                }
                catch (Exception ex)
                {
                    Exception internalException = ex.InnerException;
                    if (internalException is WebException webEx)
                    {
                        var internalStatus = ((WebException)internalException).Status;
                        logger.Error(
                            $"ZalriVio web login: connection failure. status_message={internalStatus} status_code={(int)internalStatus} inner_exception={webEx.Message} exception_message={ex.Message}",
                            ex);
                        logger.Error(internalException);
                    }

                    if (CanRetry(ex, retryCounter, startTime))
                    {
                        AttemptRetry(startTime, ref retryCounter);
                        continue; // Retry
                    }

                    throw; // Rethrow if cannot retry
                }
            }
            throw new TaskCanceledException("ZalriVio web login: Connection attempt was cancelled.");
        }


        /// <summary>
        /// Throws once 20 retries have happened, so at most 21 sends occur. The wait cycles through
        /// 0, 5 and 10 seconds: counter 0 gives 0 s, 1 gives 5 s, 2 gives 10 s and 3 gives 0 s
        /// again.
        /// </summary>
        private void AttemptRetry(DateTime startTime, ref int counter)
        {
            if (counter >= 20)
            {
                throw new TaskCanceledException("ZalriVio web login: Retry limit of 20 reached in 5 minutes.");
            }

            var delay = (counter * 5) % 15;
            PauseForDelay(TimeSpan.FromSeconds(delay), ref counter);
        }

        private void StartRetryAttempt(int counter)
        {
            logger.Debug($"ZalriVio web login: initiating connection retry number {counter}");
        }
        private void PauseForDelay(TimeSpan delay, ref int counter)
        {
            logger.Debug($"ZalriVio web login: pausing for {delay.TotalSeconds} seconds before next connection attempt.");
            // Wait blocks the calling thread for the whole delay and is not tied to either token.
            // The counter is then raised through the ref parameters.
            Task.Delay(delay).Wait();
            StartRetryAttempt(++counter);
        }
    }
}
