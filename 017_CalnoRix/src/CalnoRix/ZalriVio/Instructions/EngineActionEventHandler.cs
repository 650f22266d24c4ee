using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.General;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Base for handlers that need the console engine, its record providers, or the UI manager.
    /// </summary>
    public abstract class EngineActionEventHandler : ActionEventHandler
    {
        IUIManager _uiManager;

        protected EngineActionEventHandler() { }

        public IUIManager UIManager
        {
            get
            {
                // The UI manager is looked up once and cached; a failed lookup stays null and is
                // tried again on the next access.
                if (_uiManager == null)
                {
                    _uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager;
                }

                return _uiManager;
            }
        }

        /// <summary>
        /// Resolved on every access; this is null when the registered ISystem is not a
        /// paConsoleEngine.
        /// </summary>
        public paConsoleEngine Engine => ServiceDirector.GetService<ISystem>() as paConsoleEngine;
        protected IRecordsDB recordsDB => Engine.GetProvider<IRecordsDB>();
        protected IRepositoryTree repositoryTree => Engine.GetProvider<IRepositoryTree>();

        /// <summary>
        /// Builds a {netBios -> netBios} mapping from the selected machine records. 
        /// Only machine records that have a non-empty NetBIOS name 
        /// are added to the mapping. Machine records added by FQDN/IP (without a NetBIOS) 
        /// are skipped and reported.
        /// </summary>
        protected static StringDictionary BuildMachinesDictionary(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            var components = e.SelectedRecords.OfType<paMachineRecord>().Select(m => (NetBios: m.NetBios, DisplayName: m.GetRecordDisplayName()));
            var machines = BuildMachinesDictionaryFrom(components, out var skipped);
            WarnAndNotifyOfSkippedMachines(e, skipped);
            return machines;
        }

        /// <summary>
        /// Skipped entries use the display name, or "(unknown)" when it is empty. Duplicate NetBIOS
        /// names collapse into one key.
        /// </summary>
        internal static StringDictionary BuildMachinesDictionaryFrom(IEnumerable<(string NetBios, string DisplayName)> components, out List<string> skipped)
        {
            var machines = new StringDictionary();
            skipped = new List<string>();

            foreach (var (netBios, displayName) in components)
            {
                if (string.IsNullOrEmpty(netBios))
                {
                    skipped.Add(string.IsNullOrEmpty(displayName) ? "(unknown)" : displayName);
                    continue;
                }

                // Key and value are the same NetBIOS name, for example "SRV01" maps to "SRV01".
                machines[netBios] = netBios;
            }

            return machines;
        }

        /// <summary>
        /// Logs the skipped machines always, and shows a warning prompt when running interactively
        /// </summary>
        private static void WarnAndNotifyOfSkippedMachines(ActionInvokedOnSelectedRecordsEventArgs e, List<string> skipped)
        {
            // Nothing is logged or shown when no machine was skipped.
            if (skipped == null || skipped.Count == 0) return;

            sxTrace.WriteEvent(TraceEventType.Warning,
                "Skipped {0} selected machine(s) with an unresolved/empty NetBIOS name while building the controller machine list; " +
                "the action will open for the remaining machines. Skipped machines: {1}.",
                skipped.Count, string.Join(", ", skipped));

            // Non-interactive runs only log the skipped machines.
            if (!e.UserInteractive) return;

            // The prompt lists at most 20 names; with 25 skipped it adds "... and 5 more".
            var shown = string.Join("\r\n", skipped.Take(20));
            if (skipped.Count > 20)
            {
                shown += string.Format("\r\n... and {0} more", skipped.Count - 20);
            }

            string message = string.Format(
                "{0} selected machine(s) could not be added because they have no resolvable NetBIOS name (for example, machines added by FQDN or IP address):\r\n\r\n{1}\r\n\r\n" +
                "The action will continue for the remaining machines.",
                skipped.Count, shown);

            e.Prompt(message, "ZalriVio", PromptLevel.Warn, UserOptions.Ok, null);
        }
    }
}
