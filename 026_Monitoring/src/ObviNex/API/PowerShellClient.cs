/*
 * Runs PowerShell scripts on a shared runspace pool whose session state has a fixed set of
 * snap-ins loaded, and reports how long each script took. Callers must call Init before RunPS:
 * Init first builds the session state with the snap-ins, then opens the pool from it, and RunPS
 * rejects a pool that is not open. The pool is kept in a field and is shared by every RunPS call
 * until Dispose closes it.
 */
using ObviNex.Authentication;
using log4net;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Threading.Tasks;

namespace ObviNex.API
{
    public class PowerShellClient : IDisposable
    {
        protected TokenMessageHandler tokenHandler;
        protected RunspacePool runspacePool;
        private InitialSessionState objectInitialSessionState;
        /// <summary>
        /// Only stores a token handler built from the provider; the PowerShell session is not
        /// created until Init runs.
        /// </summary>
        public PowerShellClient(TokenProvider tokenProvider)
        {
            tokenHandler = new TokenMessageHandler(tokenProvider, null);
        }
        private static readonly ILog log = LogManager.GetLogger("ObviNex.API.PowerShellClient");
        /// <summary>
        /// The order matters because createPoolRunspace returns false without building a pool when
        /// the session state is still null. If a snap-in fails to import, the exception leaves Init
        /// before any pool is created.
        /// </summary>
        public void Init()
        {
            initPSSnapIn();
            createPoolRunspace();
        }
        /// <summary>
        /// This method to request information via PowerShell.
        /// </summary>
        /// <param name="actionCommand"> The command to query (i.e. Get-ConfigSite , Get-StoreFrontStore)</param>
        /// <returns>The seconds component of the time the query took.</returns>
        public async Task<int> RunPS(string actionCommand)
        {
            using (PowerShell psExecute = PowerShell.Create())
            {
                try
                {
                    // A pool that failed to open or was closed by Dispose is rejected here rather
                    // than being handed to the PowerShell instance.
                    if (runspacePool.RunspacePoolStateInfo.State != RunspacePoolState.Opened)
                    {
                        throw new Exception("Runspace failed to open.");
                    }

                    psExecute.RunspacePool = runspacePool;
                    PSCommand psCommand = psExecute.Commands.AddScript(actionCommand);
                    // The stopwatch times only the Invoke call below, not the setup above or the
                    // error checks after it.
                    var stopWatch = Stopwatch.StartNew();
                
                    DateTime dateTime = DateTime.Now;
                    log.Debug(String.Format("start getting {0} : {1} ", actionCommand, dateTime));

                    var results = psExecute.Invoke();
                
                    dateTime = DateTime.Now;
                    log.Debug(String.Format("finish getting {0} : {1} ", actionCommand, dateTime));
                    stopWatch.Stop();

                    // A script that writes no output is treated as a failure, and this check runs
                    // before the error stream is read. A command that fails without output
                    // therefore throws this plain exception, not its error record.
                    if (results.Count() == 0)
                        throw new Exception();
                    // Any errors will be returned in the Error stream.
                    Collection<ErrorRecord> errors = psExecute.Streams.Error.ReadAll();
                    // Only the first error record is logged and rethrown. The catch below logs it
                    // again before rethrowing.
                    if (errors.Count() > 0)
                    {
                        log.Error(String.Format("Error while querying PS command {0}.", actionCommand), errors.First().Exception);
                        throw errors.First().Exception;
                    }
                    // This is the seconds component of the elapsed time, not the total. For
                    // example, 75.4 seconds gives 15, and anything under one second gives 0.
                    return stopWatch.Elapsed.Seconds;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    throw;
                }
            }

        }
        /// <summary>
        /// This method to Dispose PowerShell Runspace , clean up some resource.
        /// </summary>
        public void Dispose()
        {
            closePSSession();
        }
        /// <summary>
        /// This method to create Powershell Runspace to invoke command in the runspace.
        /// </summary>
        private bool createPoolRunspace()
        {
            try
            {
                if (objectInitialSessionState == null)
                {
                    return false;
                }

                runspacePool = RunspaceFactory.CreateRunspacePool(objectInitialSessionState);
                // Up to 15 scripts can run at once, each on its own runspace from the pool.
                runspacePool.SetMaxRunspaces(15);
                runspacePool.ThreadOptions = PSThreadOptions.UseCurrentThread;
                
                runspacePool.Open();
                
                return true;
            }
            catch (Exception e)
            {
                log.Error(e);
                return false;
            }
        }

        /// <summary>
        ///  This method to close Runspace, it will be called at when component is dispose.
        /// </summary>
        private void closePSSession()
        {
            if (runspacePool != null)
            {
                if (!runspacePool.IsDisposed)
                {
                    if (runspacePool.RunspacePoolStateInfo.State == RunspacePoolState.Opened)
                    {
                        runspacePool.Close();
                        runspacePool.Dispose();
                        runspacePool = null;
                    }
                }
            }

        }

        /// <summary>
        ///  This method to register PowerShell snapIn into a PowerShell runspace. it will be called before create Runspace.
        /// </summary>
        private void initPSSnapIn()
        {
            objectInitialSessionState = InitialSessionState.CreateDefault();
            PSSnapInException snapInException;

            PSSnapInInfo psSnapInInfo;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.AdIdentity.Admin.V2", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.Analytics.Admin.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.AppLibrary.Admin.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.Broker.Admin.V2", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.Configuration.Admin.V2", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.ConfigurationLogging.Admin.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;
        
            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.DelegatedAdmin.Admin.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.Host.Admin.V2", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.MachineCreation.Admin.V2", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.Monitor.Admin.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.Sdk.Proxy.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.Storefront.Admin.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;

            psSnapInInfo = objectInitialSessionState.ImportPSSnapIn("Citrix.VdaUpdateService.Admin.V1", out snapInException);
            if (psSnapInInfo == null)
                throw snapInException;
        }



    }
}
