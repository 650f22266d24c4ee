/*
 * Hosts a PowerShell runspace pool preloaded with a fixed list of snap-ins and runs script text
 * against it, returning how long the run took. Initialize must be called before RunScriptAsync: it
 * builds the session state, then opens a pool of up to 15 runspaces on it. A snap-in that fails to
 * load throws out of Initialize, while a pool that fails to open is only logged. Dispose closes
 * and releases the pool. The token handler built from the authentication client is exposed to
 * subclasses through a protected field.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Threading.Tasks;
using ObviNex.API;
using log4net;

namespace Monitoring
{
    class PowerShellSession : IDisposable
    {
        protected TokenMessageHandler TokenHandler;
        protected RunspacePool RunspacePool;
        private InitialSessionState iss = null;
        
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public PowerShellSession(AuthenticationClient authenticationClient)
        {
            TokenHandler = new TokenMessageHandler(authenticationClient, null);
        }

        public void Initialize()
        {
            InitializeInitialSessionState();

            bool ret = CreateRunspacePool();
        }

        public void Dispose()
        {
            DisposeRunspacePool();
        }

        private bool CreateRunspacePool()
        {
            try
            {
                // Returns false when the session state was never built, so
                // InitializeInitialSessionState must run first.
                if (iss == null) 
                    return false;

                RunspacePool = RunspaceFactory.CreateRunspacePool(iss);
                // Allows at most 15 runspaces at once. UseCurrentThread runs each pipeline on the
                // thread that invokes it rather than on a new thread.
                RunspacePool.SetMaxRunspaces(15);
                RunspacePool.ThreadOptions = PSThreadOptions.UseCurrentThread;
                RunspacePool.Open();
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        private void DisposeRunspacePool()
        {
            if (RunspacePool != null)
            {
                if (!RunspacePool.IsDisposed)
                {
                    // Only an opened pool is closed, disposed and cleared; a pool in any other
                    // state is left untouched.
                    if (RunspacePool.RunspacePoolStateInfo.State == RunspacePoolState.Opened)
                    {
                        RunspacePool.Close();
                        RunspacePool.Dispose();
                        RunspacePool = null;
                    }

                }
            }
        }

        private void InitializeInitialSessionState()
        {
            string[] snapIns =
            {
                "Citrix.AdIdentity.Admin.V2",
                "Citrix.Analytics.Admin.V1",
                "Citrix.AppLibrary.Admin.V1",
                "Citrix.Broker.Admin.V2",
                "Citrix.Configuration.Admin.V2",
                "Citrix.ConfigurationLogging.Admin.V1",
                "Citrix.DelegatedAdmin.Admin.V1",
                "Citrix.Host.Admin.V2",
                "Citrix.MachineCreation.Admin.V2",
                "Citrix.Monitor.Admin.V1",
                "Citrix.Sdk.Proxy.V1",
                "Citrix.Storefront.Admin.V1",
                "Citrix.VdaUpdateService.Admin.V1"
            };

            // Starting from the default session state keeps the built-in cmdlets available
            // alongside the imported snap-ins.
            iss = InitialSessionState.CreateDefault();
            PSSnapInException psex = null;
            foreach (var snp in snapIns)
            {
                // ImportPSSnapIn returns null on failure and reports the reason through psex. The
                // first snap-in that fails aborts Initialize with that exception, before any pool
                // is created.
                if (iss.ImportPSSnapIn(snp, out psex) == null)
                    throw psex;
            }
        }

        public async Task<int> RunScriptAsync(string actionCommand)
        {
            try
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    // Checking before the script is added gives an explicit error when the pool is
                    // not open.
                    if (RunspacePool.RunspacePoolStateInfo.State != RunspacePoolState.Opened)
                        throw new Exception("Runspace failed to open.");

                    ps.RunspacePool = RunspacePool;
                    var pscomm = ps.Commands.AddScript(actionCommand);

                    Stopwatch sw = Stopwatch.StartNew();

                    var t1 = DateTime.Now;
                    logger.Debug($"start getting {actionCommand} : {t1} ");

                    // Invoke runs synchronously on the calling thread. The stopwatch covers this
                    // call and the two debug log lines around it.
                    var data = ps.Invoke();

                    t1 = DateTime.Now;
                    logger.Debug($"finish getting {actionCommand} : {t1} ");

                    sw.Stop();

                    // An empty result counts as a failure, so a script that produces no output
                    // always ends in an exception here.
                    if (data.Count() == 0)
                    {
                        throw new Exception();
                    }

                    // The error stream is checked after the output. A script that returns output
                    // but also writes any error still fails, and the first error's exception is
                    // the one thrown.
                    var res = ps.Streams.Error.ReadAll();
                    if (res.Count > 0)
                    {
                        var msg = $"Error while querying PS command {actionCommand}.";
                        logger.Error(msg, res.First().Exception);
                        throw res.First().Exception;
                    }
                    // Seconds is only the seconds part of the elapsed time, so a run of 1 min 5 s
                    // returns 5.
                    return sw.Elapsed.Seconds;
                }
            }
            catch (Exception e)
            {
                // Every failure, including those already logged above, is logged here and rethrown
                // unchanged to the caller.
                logger.Error(e);
                throw;
            }
        }
    }
}
