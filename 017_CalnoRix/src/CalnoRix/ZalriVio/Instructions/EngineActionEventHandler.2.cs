/*
 * Serves as the base for action handlers that use the console engine. It reaches the engine, its
 * records database and its repository tree through the service directory. It also builds a
 * NetBIOS-keyed dictionary of selected machines. Machines with no NetBIOS name are reported once
 * through the trace log, and also through a warning prompt when the session is interactive.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Services;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    using General;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;

    public abstract class EngineActionEventHandler : ActionEventHandler
    {
        private IUIManager _uiManager;

        /// <summary>
        /// The UI manager is looked up once and cached. If the lookup returns null, a new lookup
        /// runs on every later access.
        /// </summary>
        public IUIManager UIManager => _uiManager ?? (_uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager);

        protected EngineActionEventHandler()
        {
        }

        /// <summary>
        /// Engine is resolved from the service directory each time it is read. It is null when the
        /// registered ISystem is not a paConsoleEngine.
        /// </summary>
        public paConsoleEngine Engine => ServiceDirector.GetService<ISystem>() as paConsoleEngine;

        protected IRecordsDB recordsDB => Engine.GetProvider<IRecordsDB>();

        protected IRepositoryTree repositoryTree => Engine.GetProvider<IRepositoryTree>();

        protected static StringDictionary BuildMachinesDictionary(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Only paMachineRecord entries are used. Other selected records are ignored without
            // being reported.
            StringDictionary table = BuildMachinesDictionaryCore(
                e.SelectedRecords.OfType<paMachineRecord>().Select(machine => (machine.NetBios, machine.GetRecordDisplayName())),
                out List<string> skippedWithoutNetbios);

            ReportSkippedMachines(e, skippedWithoutNetbios);

            return table;
        }

        // Builds the machine-name dictionary keyed by NetBIOS name.
        // Machines whose NetBIOS name is empty or null are left out and returned as skipped.
        internal static StringDictionary BuildMachinesDictionaryCore(IEnumerable<(string NetBios, string DisplayName)> selectedMachines,
                                                                     out List<string> skipped)
        {
            StringDictionary table = new StringDictionary();
            skipped = new List<string>();

            foreach (var (netBios, displayName) in selectedMachines)
            {
                if (string.IsNullOrEmpty(netBios))
                {
                    skipped.Add(string.IsNullOrEmpty(displayName) ? "(unknown)" : displayName);
                    continue;
                }

                // A repeated NetBIOS name overwrites the same entry, so duplicates collapse into
                // one. StringDictionary keys are case-insensitive. For example, ("PC1","A"),
                // (null,"B") and ("","") give one entry for PC1 and a skipped list of "B" and
                // "(unknown)".
                table[netBios] = netBios;
            }

            return table;
        }

        private static void ReportSkippedMachines(ActionInvokedOnSelectedRecordsEventArgs e, List<string> skipped)
        {
            if (skipped == null || skipped.Count == 0)
            {
                return;
            }

            // The prompt lists at most 20 names. With 25 skipped machines, it shows 20 names and
            // then "... and 5 more", while the trace log lists all 25.
            const int maxShown = 20;

            sxTrace.WriteEvent(TraceEventType.Warning,
                "Skipped {0} selected machine(s) with an unresolved/empty NetBIOS name while " +
                "building the controller machine list; the action will open for the remaining machines. " +
                "Skipped machines: {1}.",
                skipped.Count, string.Join(", ", skipped));

            // Non-interactive runs stop after the trace entry, so no prompt is shown.
            if (!e.UserInteractive)
            {
                return;
            }

            string display = string.Join("\r\n", skipped.Take(maxShown));
            if (skipped.Count > maxShown)
            {
                display += $"\r\n... and {skipped.Count - maxShown} more";
            }

            string message =
                $"{skipped.Count} selected machine(s) could not be added because they have no resolvable " +
                $"NetBIOS name (for example, machines added by FQDN or IP address):\r\n\r\n{display}\r\n\r\n" +
                $"The action will continue for the remaining machines.";

            e.Prompt(message, "ZalriVio", PromptLevel.Warning, UserOptions.OK, null);
        }

    }

}
