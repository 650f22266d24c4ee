/*
 * Tracks open machine windows in one process-wide registry and closes them by machine name or
 * GUID. Windows enter through Register and leave through Unregister. Both key the window by its
 * hash code in a synchronized dictionary that every method shares. The close methods first collect
 * matches from a snapshot of that dictionary, then ask each matched window to close itself, and
 * return how many they handled. Name matching runs NormalizeMachineName on both sides, so a fully
 * qualified host name and its short form count as the same machine, whatever their case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using CalnoRix;
using CalnoRix.Collections;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using CalnoRix.Servers;
using log4net;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// Manages machine windows lifecycle for proper registration and cleanup.
    /// Ensures windows are properly closed when actions complete or are cancelled.
    /// </summary>
    public class MachineWindowsManager
    {
        #region Private Fields
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Created lazily by Instance and stays null until the first access.
        /// </summary>
        private static MachineWindowsManager _instance;
        /// <summary>
        /// Keyed by IMachineWindow.GetHashCode, so registering the same window twice keeps a single
        /// entry, and Unregister finds the entry only while the window's hash code is unchanged.
        /// </summary>
        private readonly SynchronizedDictionary<int, IMachineWindow> _registeredWindows;
        #endregion

        #region Constructor
        private MachineWindowsManager()
        {
            _registeredWindows = new SynchronizedDictionary<int, IMachineWindow>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the singleton instance of MachineWindowsManager
        /// </summary>
        public static MachineWindowsManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new MachineWindowsManager();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Registers a machine window for lifecycle tracking
        /// </summary>
        public void Register(IMachineWindow window)
        {
            // Null windows are ignored, and registration failures are logged and swallowed, so
            // callers never see an exception from here.
            if (window == null) return;
            try
            {
                int hash = window.GetHashCode();
                _registeredWindows[hash] = window;
                _logger.Debug($"Registered machine window for machine: {window.MachineName}");
            }
            catch (Exception ex)
            {
                _logger.Warn("Error registering machine window", ex);
            }
        }

        /// <summary>
        /// Unregisters a machine window
        /// </summary>
        public void Unregister(IMachineWindow window)
        {
            // Mirrors Register: null is ignored, the entry is found by the same hash code, and
            // failures are only logged.
            if (window == null) return;
            try
            {
                int hash = window.GetHashCode();
                _registeredWindows.Remove(hash);
                _logger.Debug($"Unregistered machine window for machine: {window.MachineName}");
            }
            catch (Exception ex)
            {
                _logger.Warn("Error unregistering machine window", ex);
            }
        }

        /// <summary>
        /// Closes all windows associated with a specific machine name.
        /// </summary>
        /// <returns>The number of windows closed</returns>
        public int CloseWindowsForMachine(string machineName)
        {
            // Null or empty names match nothing and return 0 without touching the registry.
            if (string.IsNullOrEmpty(machineName)) return 0;

            int closedCount = 0;
            var windowsToClose = new List<IMachineWindow>();

            try
            {
                // Find all windows matching this machine
                _logger.Debug($"CloseWindowsForMachine: Looking for windows matching machine '{machineName}'. Currently tracking {_registeredWindows.Count} windows.");

                                // Only logs every tracked window's name and has no effect on which
                                // windows are closed.
                                foreach (var kvp in _registeredWindows.ToList())
                {
                    _logger.Debug($"CloseWindowsForMachine: Registered window: MachineName='{kvp.Value.MachineName}'");
                }
                
                string normalizedMachineName = NormalizeMachineName(machineName);

                // Iterates a ToList snapshot so the registry can change while matches are
                // collected and closed.
                foreach (var kvp in _registeredWindows.ToList())
                {
                    string windowMachineName = NormalizeMachineName(kvp.Value.MachineName);
                    _logger.Debug($"CloseWindowsForMachine: Comparing normalized '{windowMachineName}' against '{normalizedMachineName}'");
                    // Example: a registered "web01.corp.local" and a requested "Web01" both
                    // normalize to "WEB01" and match. A window whose name is null normalizes to
                    // empty and never matches, because an empty request has already returned.
                    if (string.Equals(windowMachineName, normalizedMachineName, StringComparison.OrdinalIgnoreCase))
                    {
                        windowsToClose.Add(kvp.Value);
                        _logger.Debug($"CloseWindowsForMachine: Found matching window for machine '{machineName}'");
                    }
                }

                // Close the windows
                foreach (var window in windowsToClose)
                {
                    try
                    {
                        CloseWindowOnUIThread(window);
                        // CloseWindowOnUIThread catches its own exceptions, so each matched window
                        // is counted once that call returns.
                        closedCount++;
                        _logger.Info($"Closed machine window for machine: {machineName}");
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn($"Error closing machine window for {machineName}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Error closing windows for machine", ex);
            }

            return closedCount;
        }

                        /// <summary>
        /// Closes all windows associated with a specific machine GUID.
        /// </summary>
        /// <returns>The number of windows closed</returns>
        public int CloseWindowsForMachine(Guid machineGuid)
        {
            // Guid.Empty is treated as no machine and returns 0.
            if (machineGuid == Guid.Empty) return 0;

            int closedCount = 0;
            var windowsToClose = new List<IMachineWindow>();

            try
            {
                foreach (var kvp in _registeredWindows.ToList())
                {
                    // Windows without a GUID are skipped, and only exact GUID equality matches.
                    if (kvp.Value.MachineGuid.HasValue && kvp.Value.MachineGuid.Value == machineGuid)
                    {
                        windowsToClose.Add(kvp.Value);
                    }
                }

                foreach (var window in windowsToClose)
                {
                    try
                    {
                        CloseWindowOnUIThread(window);
                        closedCount++;
                        _logger.Info($"Closed machine window for machine GUID: {machineGuid}");
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn($"Error closing machine window for GUID {machineGuid}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Error closing windows for machine GUID", ex);
            }

            return closedCount;
        }

        /// <summary>
        /// Closes all windows for multiple machine names
        /// </summary>
        /// <returns>The total number of windows closed</returns>
        public int CloseWindowsForMachines(IEnumerable<string> machineNames)
        {
            if (machineNames == null) return 0;

            int totalClosed = 0;
            foreach (var machineName in machineNames)
            {
                // Each name goes through the single-name overload, so null or empty entries add 0,
                // and the per-name counts are summed.
                totalClosed += CloseWindowsForMachine(machineName);
            }

            return totalClosed;
        }

        /// <summary>
        /// Calls the window's own CloseGracefully on the calling thread. Any exception is logged
        /// with the machine name and not rethrown.
        /// </summary>
        private void CloseWindowOnUIThread(IMachineWindow window)
        {
            if (window == null) return;

            try
            {
                _logger.Debug($"CloseWindowOnUIThread: Attempting to close window for machine '{window.MachineName}'");
                window.CloseGracefully();
                _logger.Debug($"CloseWindowOnUIThread: CloseGracefully completed for machine '{window.MachineName}'");
            }
            catch (Exception ex)
            {
                _logger.Warn($"Error closing window for machine '{window.MachineName}'", ex);
            }
        }

        /// <summary>
        /// Gets the count of registered windows for a specific machine
        /// </summary>
        public int GetWindowCountForMachine(string machineName)
        {
            if (string.IsNullOrEmpty(machineName)) return 0;

            try
            {
                string normalizedMachineName = NormalizeMachineName(machineName);
                // Counts over the live Values with the same normalization as
                // CloseWindowsForMachine, so it agrees with what a close call would match. Any
                // exception yields 0.
                return _registeredWindows.Values.Count(w => 
                    string.Equals(NormalizeMachineName(w.MachineName), normalizedMachineName, StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks if there are any open windows for a machine
        /// </summary>
        public bool HasOpenWindowsForMachine(string machineName)
        {
            // True when at least one registered window normalizes to the same name. Null or empty
            // names give false.
            return GetWindowCountForMachine(machineName) > 0;
        }

        /// <summary>
        /// Normalizes a machine name by removing the domain suffix and upper-casing the result.
        /// Comparison is case-insensitive.
        /// </summary>
        private static string NormalizeMachineName(string machineName)
        {
            // Null or empty input becomes an empty string.
            if (string.IsNullOrEmpty(machineName)) return string.Empty;
            
            // Find the first dot (domain separator) and truncate everything after it
            int dotIndex = machineName.IndexOf('.');
            // Only a dot after the first character cuts the name. "srv.example.org" gives "SRV",
            // but ".local" has its dot at index 0 and is kept whole as ".LOCAL".
            if (dotIndex > 0)
            {
                return machineName.Substring(0, dotIndex).ToUpperInvariant();
            }
            return machineName.ToUpperInvariant();
        }
        #endregion
    }
}
