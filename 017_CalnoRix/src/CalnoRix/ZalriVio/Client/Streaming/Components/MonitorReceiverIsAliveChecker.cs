/*
 * Probes an /isAlive endpoint on a URL's host and reports whether it answered with HTTP 200, how
 * long it took, or what went wrong. Calls are throttled, so at most one probe runs per configured
 * number of minutes. The public synchronous entry point runs the async probe on the thread pool
 * and blocks on a reset event for up to 30 seconds.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class MonitorReceiverIsAliveChecker : IUrlVerifier
    {
        private readonly int countTimeToCheckAccessibility;
        private readonly int presetTimeToCheckAccessibility;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first call to ShouldCheckAccessibility always passes
        /// the elapsed-minutes test.
        /// </summary>
        private DateTime LastUpdate = DateTime.MinValue;
        public MonitorReceiverIsAliveChecker(int checkAccessibilityTimeoutInSec, int shouldCheckAccessibilityTimeInMinutes)
        {
            this.countTimeToCheckAccessibility = checkAccessibilityTimeoutInSec;
            this.presetTimeToCheckAccessibility = shouldCheckAccessibilityTimeInMinutes;
        }
        /// <summary>
        /// Returns null when throttled, the probe result when it finishes in time, and a "Timeout"
        /// status when it doesn't. Any exception thrown here becomes a not-alive status holding the
        /// exception text.
        /// </summary>
        public IsAliveStatus TryIsAliveCheck(string url)
        {
            IsAliveStatus result = null;
            try
            {
                if (!ShouldCheckAccessibility())
                {
                    return null;
                }

                ManualResetEvent CompletitionEvent = new ManualResetEvent(false);

                // The task is not awaited. If the wait below times out, the probe keeps running
                // and may still assign result later.
                _ = Task.Run(async () =>
                  {
                      var isAliveUrl = GetIsAliveUrl(url);
                      result = await TryIsAliveCheckAsync(isAliveUrl);
                      CompletitionEvent.Set();
                  });

                // This 30-second cap is separate from the HttpClient timeout set from the
                // constructor's seconds value.
                if (!CompletitionEvent.WaitOne(30_000))
                {
                    result = new IsAliveStatus()
                    {
                        IsAlive = false,
                        HttpStatus = "Timeout",
                        RequestDurationInSeconeds = "30"
                    };
                }
                return result;
            }
            catch (Exception ex)
            {
                return new IsAliveStatus { IsAlive = false, HttpStatus = ex.ToString() };
            }
        }


        private string GetIsAliveUrl(string url)
        {
            var uri = new Uri(url);
            return uri.Scheme + "://" + uri.Host + "/isAlive";
        }
        /// <summary>
        /// LastUpdate is stamped when a check is allowed, not when it finishes. With 5 configured
        /// minutes, a call at 10:00 passes, and calls up to 10:05 return false.
        /// </summary>
        private bool ShouldCheckAccessibility()
        {
            if ((DateTime.UtcNow - LastUpdate).TotalMinutes > presetTimeToCheckAccessibility)
            {
                LastUpdate = DateTime.UtcNow;
                return true;
            }
            return false;
        }
        /// <summary>
        /// A fresh HttpClient is created and disposed for each probe. Failures, including timeouts,
        /// are caught and returned as a not-alive status with the exception text.
        /// </summary>
        private async Task<IsAliveStatus> TryIsAliveCheckAsync(string url)
        {
            var stopwatch = new Stopwatch();
            var status = new IsAliveStatus();
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(countTimeToCheckAccessibility);
                    stopwatch.Start();
                    var response = await client.GetAsync(url);
                    stopwatch.Stop();
                    // Only 200 counts as alive, so redirects and other 2xx codes report false.
                    status.IsAlive = response.StatusCode == System.Net.HttpStatusCode.OK;
                    status.HttpStatus = response.StatusCode.ToString();
                    status.RequestDurationInSeconeds = stopwatch.Elapsed.TotalSeconds.ToString();
                    return status;
                }
            }
            catch (Exception ex)
            {
                status.IsAlive = false;
                status.HttpStatus = ex.ToString();
                return status;
            }
        }
    }
}
