/*
 * Starts a process for a URL and, when a callback is given, runs that callback after the process
 * exits.
 */
namespace paConsole.UI.LoginWizards
{
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;
    using log4net;

    public class ProcessManager : IProcessManager
    {
        protected static ILog logger = LogManager.GetLogger(typeof(ProcessManager));

        private Task process;

        public void OpenBrowser(string url, Action onclose)
        {
            try
            {
                logger.Info($"***** Opening browser with url: {url}");

                // Process.Start can return null; in that case the callback runs at once on the
                // background task.
                var pr = Process.Start(url);

                if (null == onclose) return;

                // The wait and the callback run on a thread-pool thread. Failures from starting
                // the process are logged, not thrown.
                this.process = Task.Run(() =>
                {
                    pr?.WaitForExit();

                    onclose();
                });
            }
            catch (Exception ex)
            {
                logger.Error($"Exception in Opening browser with url: {url}, {ex.Message}");
            }
        }
    }
} 
