/*
 * Runs PowerCLI scripts against a vCenter server through a shared PowerShell runspace pool and
 * turns the returned PSObjects into strings, lists and dictionaries. ConnectToVC first calls
 * ValidatePrerequisites, which opens a pool on a default session, checks the .NET registry key and
 * the PowerShell and PowerCLI versions through scripts, and closes that pool in its finally block.
 * ConnectToVC then builds a session that imports the VMware modules, opens a second pool on it and
 * runs the connect script with the stored credentials. Every query method passes _runspacePool to
 * RunPsScriptManager.Instance.runScript, so queries depend on ConnectToVC having opened the module
 * pool first. Dispose closes whichever pool is open.
 */
using CalnoRix.ZalriVio.Instructions;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Text;
using vCenterAccessor.VsanDataCollector;

namespace vCenterAccessor
{
    public class PSManager : IDisposable
    {
        /// <summary>
        /// Read by GetHealthValue from the result object whose GroupName matches the requested
        /// group.
        /// </summary>
        private const string GroupHealthProperty = "GroupHealth";
        private const string NameProperty = "Name";
        private const string ValueProperty = "Value";
        /// <summary>
        /// Searched for inside lowercased script error text, so it has to stay lowercase to match.
        /// </summary>
        private const string StorageViewPrivilege = "storageprofile.view";

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds the validation pool while ValidatePrerequisites runs, then the module pool opened
        /// by ConnectToVC; CloseRunspacePool sets it back to null.
        /// </summary>
        private RunspacePool _runspacePool;
        private InitialSessionState _sessionState;
        /// <summary>
        /// The user and password are escaped and placed into the connect script; _domain is only
        /// stored by the constructor.
        /// </summary>
        private string _password;
        private string _user;
        private string _domain;

        public PSManager(string user, string pass, string domain)
        {
            _user = user;
            _password = pass;
            _domain = domain;
        }

        private void InitializeRunspace()
        {
            LoadModules();
            OpenModuleRunspacePool();
        }

        /// <summary>
        /// Returns true only if validation passes and the connect script reports no error and
        /// returns non-null results; otherwise errorMsg holds the validation message or a generic
        /// one, and the script error goes only to the log.
        /// </summary>
        public bool ConnectToVC(string vcName, out string errorMsg)
        {
            if (!ValidatePrerequisites(out errorMsg))
            {
                Logger.Error("Cannot login to vSAN. " + errorMsg);
                return false;
            }

            // Validation closes its own pool in finally, so a new pool with the VMware modules is
            // built here before any vCenter script runs.
            InitializeRunspace();

            bool connected = false;
            bool hasError;
            // The template receives the server name as {0} and the quote-escaped user and password
            // as {1} and {2}.
            string script = string.Format(VsanSchema.PSScripts.ConnectViServer, vcName, PowerShellEscaping.EscapeForDoubleQuotes(_user), PowerShellEscaping.EscapeForDoubleQuotes(_password));
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            // A null result collection counts as a failed connection even when no error flag is
            // set.
            connected = !hasError && results != null;
            if (!connected)
            {
                errorMsg = "Problem with vSAN data collection";
                Logger.Error(scriptError);
                return false;
            }

            return connected;
        }

        /// <summary>
        /// False for a null or empty cluster name, or when the privilege script fails with an error
        /// that names storageprofile.view; any other outcome, including other script errors, gives
        /// true.
        /// </summary>
        public bool checkStorageView(string vcName, string clustName)
        {
            if (string.IsNullOrEmpty(clustName) || !HasStorageViewPrivilege(clustName, vcName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the script once and reads every requested property from the same results. In health
        /// mode a name is matched against GroupName and its GroupHealth is read; otherwise the last
        /// non-null value of that property is taken. Returns null on a script error. Names with no
        /// value map to an empty string.
        /// </summary>
        public Dictionary<string, string> GetMetaDataByCommand(string script, bool isHealthCheck, params string[] propName)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            string value = string.Empty;
            bool hasError;
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                Logger.Error(scriptError);
                return null;
            }

            for (int index = 0; index < propName.Length; index++)
            {
                if (isHealthCheck)
                {
                    value = GetHealthValue(results, propName[index]);
                }
                else
                {
                    value = GetLastPropertyValue(results, propName[index]);
                }

                // The indexer overwrites instead of throwing, so a name passed twice leaves one
                // key.
                result[propName[index]] = value;
            }

            return result;
        }

        /// <summary>
        /// Failures are only logged; the runspace pool stays open until Dispose.
        /// </summary>
        internal void DisconnectFromVC(string vcName)
        {
            bool hasError;
            string scriptError;
            string script = string.Format(VsanSchema.PSScripts.DisconnectViServer, vcName);
            RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                Logger.Error("Failed to disconnect from server: " + vcName + ". " + scriptError);
            }
        }

        /// <summary>
        /// Takes the first result whose GroupName contains groupName as an ordinal, case-sensitive
        /// substring. For example, "Cluster" matches both "Cluster" and "vSAN Cluster", and
        /// whichever comes first in the results wins. Returns an empty string when nothing matches
        /// or GroupHealth is null.
        /// </summary>
        private string GetHealthValue(Collection<PSObject> results, string groupName)
        {
            string value = string.Empty;
            if (results == null || results.Count == 0 || string.IsNullOrEmpty(groupName))
            {
                return value;
            }

            PSObject group = results.FirstOrDefault(item => IsMatchingGroup(item, groupName));
            if (group != null)
            {
                object health = group.Properties[GroupHealthProperty].Value;
                if (health != null)
                {
                    value = health.ToString();
                }
            }

            return value;
        }

        /// <summary>
        /// False when the object has no GroupName property or its value is null.
        /// </summary>
        private static bool IsMatchingGroup(PSObject item, string groupName)
        {
            if (item.Properties["GroupName"] != null)
            {
                if (item.Properties["GroupName"].Value != null)
                {
                    return item.Properties["GroupName"].Value.ToString().Contains(groupName);
                }
            }

            return false;
        }

        /// <summary>
        /// Single-property form: the out flag is set only when the script reports an error, and an
        /// empty string is returned then. Otherwise the last non-null value across all results is
        /// returned as text, or an empty string if none is found.
        /// </summary>
        public string GetMetaDataByCommand(string script, string propName, out bool error)
        {
            string value = string.Empty;
            error = false;
            bool hasError;
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                error = hasError;
                Logger.Error(scriptError);
                return value;
            }

            foreach (PSObject item in results)
            {
                object propertyValue = GetPropertyValue(item, propName);
                if (propertyValue != null)
                {
                    value = propertyValue.ToString();
                }
            }

            return value;
        }

        /// <summary>
        /// Later objects override earlier ones, and null values are skipped. Results [A=1, A=null,
        /// A=3] give "3", while [A=1, A=null] give "1". Null or empty input, or an empty name,
        /// gives an empty string.
        /// </summary>
        private string GetLastPropertyValue(ICollection<PSObject> results, string propertyName)
        {
            string value = string.Empty;
            if (results == null || results.Count == 0 || string.IsNullOrEmpty(propertyName))
            {
                return value;
            }

            foreach (PSObject item in results)
            {
                object propertyValue = GetPropertyValue(item, propertyName);
                if (propertyValue != null)
                {
                    value = propertyValue.ToString();
                }
            }

            return value;
        }

        /// <summary>
        /// Builds one string per result object by appending each non-null requested value followed
        /// by a comma. With names {"Name","Id"}, Name "h1" and Id null, the string is "h1,", so
        /// skipped values shift positions. An object with none of the properties adds "". A script
        /// error returns an empty list, not null.
        /// </summary>
        public List<string> GetEntity(string script, params string[] propName)
        {
            List<string> entities = new List<string>();
            bool hasError;
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                Logger.Error(scriptError);
                return entities;
            }

            foreach (PSObject item in results)
            {
                StringBuilder builder = new StringBuilder();
                for (int index = 0; index < propName.Length; index++)
                {
                    object propertyValue = GetPropertyValue(item, propName[index]);
                    if (propertyValue != null)
                    {
                        builder.Append(propertyValue.ToString() + ",");
                    }
                }

                entities.Add(builder.ToString());
                builder.Length = 0;
            }

            return entities;
        }

        /// <summary>
        /// Creates a default session state and registers the PowerCLI module names for import into
        /// runspaces created from it. Any exception is logged and leaves _sessionState null, which
        /// OpenModuleRunspacePool treats as failure.
        /// </summary>
        private void LoadModules()
        {
            try
            {
                _sessionState = InitialSessionState.CreateDefault();
                _sessionState.ImportPSModule(new string[]
                {
                    "VMware.DeployAutomation",
                    "VMware.ImageBuilder",
                    "vmware.powercli",
                    "VMware.Vim",
                    "VMware.VimAutomation.Cis.Core",
                    "VMware.VimAutomation.Cloud",
                    "VMware.VimAutomation.Common",
                    "VMware.VimAutomation.Core",
                    "VMware.VimAutomation.HA",
                    "VMware.VimAutomation.HorizonView",
                    "VMware.VimAutomation.License",
                    "VMware.VimAutomation.Nsxt",
                    "VMware.VimAutomation.PCloud",
                    "VMware.VimAutomation.Sdk",
                    "VMware.VimAutomation.Srm",
                    "VMware.VimAutomation.Storage",
                    "VMware.VimAutomation.StorageUtility",
                    "VMware.VimAutomation.Vds",
                    "VMware.VimAutomation.Vmc",
                    "VMware.VimAutomation.vROps",
                    "VMware.VumAutomation"
                });
            }
            catch (Exception ex)
            {
                Logger.Error("VMware service fault while loading modules (may indicate non-VMware hypervisor). Additional info: " + ex.Message, ex);
                _sessionState = null;
            }
        }

        /// <summary>
        /// Acts only on a pool that exists, is not disposed and is in the Opened state, so a second
        /// call is a no-op once the field is null. The stopwatch logs how long close and dispose
        /// take at debug level.
        /// </summary>
        private void CloseRunspacePool()
        {
            if (_runspacePool != null)
            {
                if (!_runspacePool.IsDisposed)
                {
                    if (_runspacePool.RunspacePoolStateInfo.State == RunspacePoolState.Opened)
                    {
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();
                        Logger.Debug(string.Format("CloseRunspacePool before close:{0}", stopwatch.Elapsed));
                        _runspacePool.Close();
                        Logger.Debug(string.Format("CloseRunspacePool after close:{0}", stopwatch.Elapsed));
                        _runspacePool.Dispose();
                        Logger.Debug(string.Format("CloseRunspacePool after dispose:{0}", stopwatch.Elapsed));
                        _runspacePool = null;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the pool used for vCenter queries with up to 15 runspaces, running each invocation
        /// on a new thread. Returns false when module loading failed or opening throws; the
        /// exception is logged.
        /// </summary>
        private bool OpenModuleRunspacePool()
        {
            try
            {
                if (_sessionState == null)
                {
                    return false;
                }

                _runspacePool = RunspaceFactory.CreateRunspacePool(_sessionState);
                _runspacePool.SetMaxRunspaces(15);
                _runspacePool.ThreadOptions = PSThreadOptions.UseNewThread;
                _runspacePool.Open();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("VMware service fault while opening runspace pool (may indicate non-VMware hypervisor): " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the checks in order and returns the message of the first one that fails; any
        /// exception gives a generic message. The finally block calls CloseRunspacePool on every
        /// path, including success.
        /// </summary>
        public bool ValidatePrerequisites(out string errorMsg)
        {
            errorMsg = "";
            try
            {
                // This pool has to be opened first because the PowerShell and PowerCLI checks run
                // their scripts through _runspacePool.
                if (!OpenValidationRunspacePool())
                {
                    errorMsg = "Cannot open runSpace Pool";
                    return false;
                }

                if (!IsDotNetInstalled())
                {
                    errorMsg = ".Net version 4.5 or higher should be installed";
                    return false;
                }

                if (!IsPowerShellVersionSupported())
                {
                    errorMsg = "PowerShell version 5.0 or higher should be installed";
                    return false;
                }

                if (!IsPowerCLIVersionSupported())
                {
                    errorMsg = "VMware PowerCLI version 10.1.1 or higher should be installed";
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                errorMsg = "Problem with vSAN data collection";
                return false;
            }
            finally
            {
                CloseRunspacePool();
            }
        }

        /// <summary>
        /// Only tests whether the v4 Full setup key exists under HKLM; no version value inside it
        /// is read. Registry access errors are logged and give false.
        /// </summary>
        private bool IsDotNetInstalled()
        {
            try
            {
                if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full") != null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to read vSAN registry key", ex);
                return false;
            }

            return false;
        }

        /// <summary>
        /// The script receives the server, the cluster and the local time ten minutes ago in
        /// default DateTime formatting. Its results are discarded. Only an error whose text
        /// contains storageprofile.view yields false, and any other error still yields true.
        /// </summary>
        private bool HasStorageViewPrivilege(string clusterName, string vcName)
        {
            bool hasError;
            string scriptError;
            string script = string.Format(VsanSchema.PSScripts.GetStorageViewPrivilege, vcName, clusterName, DateTime.Now.AddMinutes(-10d));
            RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                if (IsStorageViewPrivilegeError(scriptError))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lowercases the error text, so the match ignores case; null or empty text gives false.
        /// </summary>
        private bool IsStorageViewPrivilegeError(string scriptError)
        {
            if (!string.IsNullOrEmpty(scriptError))
            {
                return scriptError.ToLower().Contains(StorageViewPrivilege);
            }

            return false;
        }

        /// <summary>
        /// A script error is logged and treated as an unsupported version.
        /// </summary>
        private bool IsPowerShellVersionSupported()
        {
            bool hasError;
            string script = VsanSchema.PSScripts.GetPowerShellVersion;
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                Logger.Error(scriptError);
                return false;
            }

            return CheckPowerShellVersion(results);
        }

        /// <summary>
        /// Reads the first result's text and compares the part before the first dot with 5.
        /// "5.1.19041.1" gives 5 and passes, and "4.0" fails. An empty major part counts as 0, and
        /// a non-numeric one throws a FormatException that is caught, logged and returned as false.
        /// </summary>
        private bool CheckPowerShellVersion(Collection<PSObject> results)
        {
            if (results != null)
            {
                if (results.Count > 0)
                {
                    try
                    {
                        string version = results[0].ToString();
                        Logger.Debug("The PowerShell version detected: " + version);
                        string[] parts = version?.Split(new char[] { '.' });
                        return (string.IsNullOrEmpty(parts[0]) ? 0 : int.Parse(parts[0])) >= 5;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Failed to determine which PowerShell Version Installed", ex);
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A script error is logged and treated as an unsupported version.
        /// </summary>
        private bool IsPowerCLIVersionSupported()
        {
            bool hasError;
            string script = VsanSchema.PSScripts.GetPowerCLIVersion;
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                Logger.Error(scriptError);
                return false;
            }

            return CheckPowerCLIVersion(results);
        }

        /// <summary>
        /// Expects the first result's text to contain exactly one '=', with a dotted version after
        /// it of at least three parts. "a=10.1.1" passes (major 10, minor 1), "a=12.0.0" passes,
        /// "a=10.0.5" fails, and "a=11.0" fails because it has only two parts. The third part must
        /// exist but is not compared, and parse failures are caught and give false.
        /// </summary>
        private bool CheckPowerCLIVersion(Collection<PSObject> results)
        {
            if (results != null)
            {
                if (results.Count > 0)
                {
                    try
                    {
                        string version = results[0].ToString();
                        Logger.Debug("The VMware PowerCLI version detected: " + version);
                        string[] keyValue = version?.Split(new char[] { '=' });
                        if (keyValue != null && keyValue.Length == 2)
                        {
                            string[] parts = keyValue[1].Split(new char[] { '.' });
                            if (parts != null && parts.Length > 2)
                            {
                                int major = string.IsNullOrEmpty(parts[0]) ? 0 : int.Parse(parts[0]);
                                int minor = string.IsNullOrEmpty(parts[1]) ? 0 : int.Parse(parts[1]);
                                return major == 10 && minor >= 1 || major > 10;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Failed to determine which VMware PowerCLI Version Installed", ex);
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps each result's Name to its Value as text. Objects without a Name are skipped, a Name
        /// whose Value is null is stored as null, and a repeated Name keeps its last value. Returns
        /// null on a script error.
        /// </summary>
        public Dictionary<string, string> GetNameValueCollectionByScript(string script)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            object name, value;
            bool hasError;
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                Logger.Error(scriptError);
                return null;
            }

            foreach (PSObject item in results)
            {
                name = GetPropertyValue(item, NameProperty);
                value = GetPropertyValue(item, ValueProperty);
                if (name != null && value != null)
                {
                    result[name.ToString()] = value.ToString();
                }
                else if (name != null && value == null)
                {
                    result[name.ToString()] = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Collects every numeric Value under its Name. A null Value adds an empty sequence only
        /// when the Name is not present yet, so it never wipes numbers already gathered. For
        /// example, (a,1), (a,null), (a,2.6) give a:[1,3]. Returns null on a script error.
        /// </summary>
        public Dictionary<string, IEnumerable<int>> GetNameValueCollectionByScriptForMultipleResult(string script)
        {
            Dictionary<string, IEnumerable<int>> result = new Dictionary<string, IEnumerable<int>>();
            object name, value;
            bool hasError;
            string scriptError;
            Collection<PSObject> results = RunPsScriptManager.Instance.runScript(script, out hasError, _runspacePool, out scriptError);
            if (hasError)
            {
                Logger.Error(scriptError);
                return null;
            }

            foreach (PSObject item in results)
            {
                name = GetPropertyValue(item, NameProperty);
                value = GetPropertyValue(item, ValueProperty);
                if (name != null && value != null)
                {
                    AddValue(result, name, value);
                }
                else if (name != null && value == null && !result.ContainsKey(name.ToString()))
                {
                    result[name.ToString()] = Enumerable.Empty<int>();
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the value's text as a double using the current culture, then Convert.ToInt32
        /// rounds to the nearest integer with ties to even: "2.5" gives 2, "3.5" gives 4 and "2.6"
        /// gives 3. Non-numeric text throws FormatException and out-of-range numbers throw
        /// OverflowException; neither is caught here.
        /// </summary>
        private void AddValue(Dictionary<string, IEnumerable<int>> result, object name, object value)
        {
            int number = Convert.ToInt32(double.Parse(value.ToString()));
            string key = name.ToString();
            IEnumerable<int> values;
            if (result.TryGetValue(key, out values))
            {
                // The existing sequence is copied into a new list and stored back, which also
                // replaces an Enumerable.Empty placeholder with a real list.
                List<int> list = values.ToList();
                list.Add(number);
                result[key] = list;
                return;
            }

            values = new List<int>() { number };
            result.Add(key, values);
        }

        /// <summary>
        /// Returns null for a null object or a missing property. Any exception thrown while reading
        /// the property is logged and also gives null.
        /// </summary>
        private object GetPropertyValue(PSObject item, string propertyName)
        {
            try
            {
                PSPropertyInfo property = null;
                if (item != null && (property = item.Properties[propertyName]) != null)
                {
                    return property.Value;
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Closes the pool only if it is still open.
        /// </summary>
        public void Dispose()
        {
            CloseRunspacePool();
        }

        /// <summary>
        /// Replaces both _sessionState and _runspacePool with a default session that has no VMware
        /// modules. Unlike the module pool, it runs invocations on the current thread.
        /// </summary>
        private bool OpenValidationRunspacePool()
        {
            try
            {
                _sessionState = InitialSessionState.CreateDefault();
                _runspacePool = RunspaceFactory.CreateRunspacePool(_sessionState);
                _runspacePool.SetMaxRunspaces(15);
                _runspacePool.ThreadOptions = PSThreadOptions.UseCurrentThread;
                _runspacePool.Open();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }
    }
}
