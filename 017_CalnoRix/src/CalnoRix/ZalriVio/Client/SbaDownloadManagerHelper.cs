/*
 * Bounds how long a caller waits for an SBA cache download task, and checks whether an SBA is
 * already downloaded and used. The timeout is read from the registry on first use and kept in a
 * field. IsTaskCompletedOnTime races the task against a delay of that many seconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client
{
    public class SbaDownloadManagerHelper : ISbaDownloadManagerHelper
    {
        private static readonly ILog m_log = LogManager.GetLogger(nameof(SbaDownloadManagerHelper));
        private int timeoutInSeconds;

        /// <summary>
        /// The max time for SBA caches to be downloaded by CalnoRix component
        /// </summary>
        public int Timeout
        {
            get 
            {
                // A value of zero or below means not yet loaded, so a registry value of zero or
                // below is read again on every access.
                if (timeoutInSeconds <= 0)
                {
                    timeoutInSeconds = RegistryUtils.GetValueOrDefault<int>("HKEY_LOCAL_MACHINE\\SOFTWARE\\CalnoRix\\ZalriVio\\", "SBADownloadTimeoutInSeconds", 5, false);
                    m_log.Debug($"Setting timeout duration to {timeoutInSeconds} seconds");
                }
                return timeoutInSeconds;
            }
        }

        public async Task<bool> IsTaskCompletedOnTime(Task task1)
        {
            using (var cts = new CancellationTokenSource())
            {
                // If the delay wins, task1 is not cancelled here and keeps running after false is
                // returned.
                var taskResult = await Task.WhenAny(task1, Task.Delay(TimeSpan.FromSeconds(Timeout), cts.Token));

                if (taskResult == task1)
                {
                    try
                    {
                        // Cancel the timer task so that it does not fire
                        cts.Cancel();
                    }
                    catch (Exception ex)
                    {
                        // Intentional
                        m_log.Debug("IsTaskCompletedOnTime error on cancelling the token", ex);
                    }

                    return true;
                }

                m_log.Debug($"IsTaskCompletedOnTime timeout of {timeoutInSeconds} seconds");
                return false;
            }
        }
        
        public bool IsDownloadedAndUsed(string sbaId)
        {
            try
            {
                // Any exception from the lookup is reported as not downloaded.
                return SBA.IsDownloadedAndUsed(sbaId);
            }
            catch (Exception)
            {
                return false;
            }
        }
        
    }
}
