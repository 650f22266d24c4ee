/*
 * Runs one PowerShell script on a shared runspace pool under impersonated credentials and hands
 * each output object, together with Data, to a caller's reader. RunAdminCommand queues the run on
 * the thread pool and returns an event that is set once the run ends. Failures are logged and,
 * when Data is an XdAdminDataUnit, recorded on it. Abort can stop a run in flight from another
 * thread through the shared powerShell field.
 */
using log4net;
using CalnoRix.General;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Principal;
using System.Threading;
using XenDesktopAccessor.DataUnits;


namespace XenDesktopAccessor
{

    /// <summary>
    /// this class provides the operation capability context execution inside a runspace pool
    /// this class is immutable to the command, credentials and runspace Pool, and its delegates to action
    /// then credentials and command are the same for the command invoke, also the delegate to result action.
    /// </summary>
    public class XDAdminExecutionContext
    {
        /// <summary>
        /// When true, every instance's run goes through the static _objLp lock, so only one script
        /// runs at a time across all instances.
        /// </summary>
        private bool runPSCommandsSync;
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public string Command { get; set; }
        public AdminCollectorCreds Credintials { get; set; }

        public object Data { get; set; }

        public RunspacePool runspacePool;

        /// <summary>
        /// Set while a script runs so Abort can reach it from another thread; psLock guards each
        /// read and write.
        /// </summary>
        private volatile PowerShell powerShell;
        private Object psLock = new object();
        private static object _objLp = new object();

        public void Abort()
        {
            // Stops and disposes the running script only when the pool is open; in any other state
            // it just drops the reference.
            lock (psLock)
            {
               if(powerShell!= null)
                {
                    switch (runspacePool.RunspacePoolStateInfo.State)
                    {
                        case RunspacePoolState.Opened:
                            {
                                powerShell.Stop();
                                powerShell.Dispose();
                            }
                            break;
                    }
                }
                powerShell = null;
            }
        }

        public XDAdminExecutionContext(string command, AdminCollectorCreds creds, RunspacePool pool, object data, bool runPSCommandsSync)
        {
            Command = command;
            Credintials = creds;
            runspacePool = pool;
            Data = data;
            this.runPSCommandsSync = runPSCommandsSync;
        }

        public ManualResetEvent RunAdminCommand(Action<PSObject, object> resultReader)
        {
            ManualResetEvent mevent = new ManualResetEvent(false);

            // The run happens on a pool thread, so the caller must wait on the returned event
            // before reading Data.
            bool result = ThreadPool.QueueUserWorkItem(_ =>
            {
                sxImpersonator imp = null;

                try
                {
                    imp = this.RunCommand(resultReader);
                }
                catch (Exception ex)
                {
                   log.Error(ex);
                    // The failure is reported through Data rather than rethrown, because an
                    // unhandled exception on a thread pool thread would end the process.
                    var xDataUnit = this.Data as XdAdminDataUnit;
                    if (xDataUnit != null)
                    {
                        xDataUnit.failed = true;
                        xDataUnit.exception = ex;
                        this.Data = xDataUnit;
                    }
                }
                finally
                {
                    try
                    {
                        // imp is set only when RunCommand returns normally, and the impersonation
                        // is then undone on the same pool thread that started it.
                        if (imp !=null)
                        {
                            imp.UndoImpersonation();
                        }
                    }
                    catch
                    {
                        //ignore undo failures
                    }

                    // Setting the event in finally releases a waiting caller after both success
                    // and failure.
                    bool flag = mevent.Set();
                }
            });

            return mevent;
        }

        public sxImpersonator RunCommand(Action<PSObject, object> resultReader)
        {
            if (runPSCommandsSync)
            {
                // Contexts that share this lock queue up behind one another, including during the
                // pool-open wait of up to 2.5 seconds.
                lock (_objLp)
                {
                    return RunAdminCommandWorker(resultReader);
                }
            }

            return RunAdminCommandWorker(resultReader);
        }

        private sxImpersonator RunAdminCommandWorker(Action<PSObject, object> resultReader)
        {
            sxImpersonator impersonator;
            // Five tries of 500 ms each give the pool about 2.5 seconds to reach Opened before the
            // worker throws.
            int timeout = 5;

            impersonator = sxImpersonator.CreateNetOnlyImpersonator(Credintials.User, Credintials.Domain, Credintials.Password);
            bool impersonated = impersonator.Impersonate();

            DateTime startTimeStamp = DateTime.Now;
            var winId = WindowsIdentity.GetCurrent();
            string userName = winId.Name;

            using (PowerShell powerShell = PowerShell.Create())
            {
                powerShell.RunspacePool = runspacePool;
                powerShell.Commands.AddScript(Command);

                // Publishing the instance under psLock lets Abort stop it while Invoke blocks.
                lock (psLock)
                {
                    this.powerShell = powerShell;
                }

                while (runspacePool.RunspacePoolStateInfo.State != RunspacePoolState.Opened)
                {
                    Thread.Sleep(500);
                    timeout--;
                    if (timeout < 1)
                    {
                        throw new Exception("Runspace failed to open.");
                    }
                }

                if (runspacePool.RunspacePoolStateInfo.State != RunspacePoolState.Opened)
                {
                    throw new Exception("Runspace failed to open.");
                }

                Collection<PSObject> results = powerShell.Invoke();

                //check for errors
                Collection<ErrorRecord> errors = powerShell.Streams.Error.ReadAll();
                // Only the first error record is thrown, and in that case none of the output is
                // passed to the reader.
                if (errors.Count() > 0)
                {
                    throw errors.First().Exception;
                }

                // The reader is called once per output object, in output order, with this
                // context's Data, so it can accumulate results there.
                foreach (PSObject outputItem in results)
                {
                    resultReader(outputItem, this.Data);
                }

                // Clearing the field tells Abort that nothing is left to stop.
                lock (psLock)
                {
                    this.powerShell = null;
                }
            }

            // The impersonator is returned still active, and the caller is responsible for undoing
            // it.
            return impersonator;
        }
       
    }
}
