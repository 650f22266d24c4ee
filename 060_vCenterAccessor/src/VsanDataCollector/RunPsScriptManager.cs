/*
 * Runs PowerShell and PowerCLI script text on a runspace pool supplied by the caller and returns
 * the output objects, reporting an error flag and the first error message through out parameters.
 * A static lock serializes every call, so only one script runs at a time in the process, whichever
 * instance is used. When a failing script contains the Connect-VIServer cmdlet, the log records a
 * fixed phrase instead of its text.
 */
namespace vCenterAccessor.VsanDataCollector
{
    using log4net;
    using System;
    using System.Collections.ObjectModel;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using System.Reflection;

    /// <summary>
    /// Singleton class to run powershell and powercli scripts
    /// </summary>
    public sealed class RunPsScriptManager
    {
        /// <summary>
        /// Static, so the Lazy singleton and any instance built through the public constructor
        /// share this one lock.
        /// </summary>
        private static object _syncRoot = new object();
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Lazy with a factory defaults to thread-safe creation, so concurrent first reads of
        /// Instance still build only one object.
        /// </summary>
        private static readonly Lazy<RunPsScriptManager> _singletonInstance = new Lazy<RunPsScriptManager>(() => new RunPsScriptManager());

        public static RunPsScriptManager Instance
        {
            get { return _singletonInstance.Value; }
        }

        public RunPsScriptManager()
        {
        }
        /// <summary>
        /// Passes powershell script and returns the output as an array
        /// </summary>
        /// <param name="script">powershell script</param>
        /// <param name="hasError">powershell execution having an error or not</param>
        /// <param name="runspacePool">runspace pool the script runs in</param>
        /// <param name="errorMsg">message of the first error, if any</param>
        /// <returns>Output array</returns>
        public Collection<PSObject> runScript(string script, out bool hasError, RunspacePool runspacePool, out string errorMsg)
        {
            // Starts empty so that a null pool, a pool that is not open, or a thrown exception
            // still returns an empty collection rather than null.
            var psObject = new Collection<PSObject>();
            hasError = false;
            errorMsg = null;
            lock (_syncRoot)
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    try
                    {
                        ps.RunspacePool = runspacePool;
                        var psCommmand = ps.Commands.AddScript(script);

                        // If the pool is null or not Opened, the script is added but never
                        // invoked, and hasError stays false, so callers get an empty result that
                        // is not flagged as an error.
                        if ((runspacePool != null) && runspacePool.RunspacePoolStateInfo.State == RunspacePoolState.Opened)
                        {
                            psObject = ps.Invoke();
                        }
                        // Non-terminating errors are collected here even when Invoke returns
                        // normally; only the first record's message is kept, and it is null if
                        // that record has no exception.
                        if (ps.Streams.Error.Count > 0)
                        {
                            hasError = true;
                            errorMsg = ps.Streams.Error[0].Exception?.Message;
                            _logger.Error("Vsan Error: " + errorMsg);
                            // Connect scripts are formatted with a user name and password, so
                            // their text is replaced by a fixed phrase before logging.
                            var scriptMsg = isConnectCommand(script) ? BeautifyExecutingScriptString: script;
                            _logger.Error($"Failed to run script: {scriptMsg}");
                        }
                    }
                    catch (Exception ex)
                    {
                        // errorMsg stays null on this path; the exception goes only to the log.
                        hasError = true;
                        _logger.Error("Failed to get metadata.", ex);
                    }
                    finally
                    {
                        ps?.Stop();
                        ps?.Dispose();
                    }
                }
            }
            return psObject;
        }
        private bool isConnectCommand(string execScript)
        {
            if (string.IsNullOrEmpty(execScript)) return false;
            return execScript.Contains(connectVIServerCmdLet);
        }
        private const string connectVIServerCmdLet = "Connect-VIServer";
        private const string BeautifyExecutingScriptString = "Connecting to vSAN script";
    }
}
