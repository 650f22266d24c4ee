/*
 * Provides the shared base for filters driven by the current selection. Subclasses track the
 * selected records through the add, remove, clear and recalc hooks, and answer FilterOperation and
 * the agent-version check from that state. The concrete helpers here turn a connection or machine
 * record into its reported agent version.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.Services;

namespace paConsole.UI.Interactive
{
    public abstract class InteractiveOperationFilter
    {
        /// <summary>
        /// Taken from the service directory with an as cast, so it is null when the registered
        /// IServiceProvider is not a paConsoleEngine. Only the connection overload reads it.
        /// </summary>
        private readonly paConsoleEngine _engine;

        public abstract void OnRecordAdded(paRecord record);

        public abstract void OnRecordRemoved(paRecord record);

        public abstract void OnSelectionCleared();

        public abstract void RecalcSelection(IEnumerable<paRecord> selection);

        public abstract bool FilterOperation(InteractiveOperation operation);

        public abstract bool CheckMinSupportedClientAgentVersion(Version minVersion);

        public InteractiveOperationFilter()
        {
            this._engine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
        }

        /// <summary>
        /// Looks up the record whose GUID is the connection's data collector id. A missing record
        /// passes the check, and so does one that is not a paMachineRecord, because the as cast
        /// gives null.
        /// </summary>
        public bool CheckMinSupportedClientAgentVersion(Version minVersion, paRecord connection)
        {
            var machineRecord = this._engine.GetProvider<IRepositoryTree>().
                FindRecordByGuid(connection.GetDataCollectorId());

            if (machineRecord != null && !CheckMinSupportedClientAgentVersion(minVersion, machineRecord as paMachineRecord))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails only when the machine and its Version are both known and the version is older, for
        /// example agent 7.1 against a minimum of 7.2.
        /// </summary>
        public bool CheckMinSupportedClientAgentVersion(Version minVersion, paMachineRecord machine)
        {
            // if machine is null, we can't know the min agent version, so we return true in this case.
            if (machine != null && machine.Version != null && machine.Version < minVersion)
            {
                return false;
            }

            return true;
        }
    }
}
