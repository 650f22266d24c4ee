/*
 * Tracks one machine's test round: the ordered list of alternatives, a pool of the alternatives
 * not yet completed keyed by ObjectGuid, and the first successful response. The manager adds every
 * alternative before starting any, removes each one as it completes, and asks HasRunningTests
 * whether a final result can be reported.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using paConsole.UI.Hypervisors;

namespace paConsole.UI.LinuxDC
{
    public class LinuxConnectionTestState
    {
        
        public CommandFollowupActions CommandFollowupActions;
        private bool myFinalResultReported;

        /// <summary>
        /// Keyed by ObjectGuid, so two alternatives with the same id share one slot, and the first
        /// of them to complete empties it.
        /// </summary>
        private Dictionary<string, HypervisorConnectionSetup> myRunningTestPool =
            new Dictionary<string, HypervisorConnectionSetup>();

        /// <summary>
        /// Insertion order is the index order that GetNextAlternative uses.
        /// </summary>
        public List<HypervisorConnectionSetup> Alternatives;
        public bool Concurrent;
        private Guid myMachineId;

        public ExtensionConnectionInfo FirstResponse;
        private bool myIsUserConnectionTest;

        public LinuxConnectionTestState()
        {
            Alternatives = new List<HypervisorConnectionSetup>();
        }

        public Guid MachineId
        {
            get { return myMachineId; }
            set { myMachineId = value; }
        }

        public void AddAlternative(HypervisorConnectionSetup item)
        {
            Alternatives.Add(item);
            myRunningTestPool[item.ObjectGuid] = item;
        }

        public void OnCommandCompleted(HypervisorConnectionSetup item)
        {
            myRunningTestPool.Remove(item.ObjectGuid);
        }

        public bool FinalResultReported
        {
            get { return myFinalResultReported; }
            set { myFinalResultReported = value; }
        }

        public bool HasRunningTests
        {
            // In sequential mode a recorded success ends the round even if alternatives remain in
            // the pool; in every other case the round lasts until the pool is empty.
            get { return Concurrent == false && FirstResponse != null ? false : myRunningTestPool.Count > 0; }
        }

        public HypervisorConnectionSetup GetNextAlternative(int i)
        {
            // Index 0 is never returned, and any index at or beyond Count gives null.
            if (i < Alternatives.Count && i > 0) return Alternatives[i];
            return null;
        }

        /// <summary>
        /// Marks every pending alternative Failed with the command's error text, returns them and
        /// empties the pool.
        /// </summary>
        internal List<HypervisorConnectionSetup> GetRemainingRequestsGuid(HypervisorCommand cmd)
        {
            List<HypervisorConnectionSetup> remainingRequestsGuid = new List<HypervisorConnectionSetup>();
            foreach (HypervisorConnectionSetup req in myRunningTestPool.Values)
            {
                req.eTestState = eTestState.Failed;
                req.ErrorDescription = cmd.ErrorDescription;
                remainingRequestsGuid.Add(req);
            }
            myRunningTestPool.Clear();
            return remainingRequestsGuid;
        }
        
        /// <summary>
        /// Unlike the overload above, it leaves the alternatives' states untouched; each ObjectGuid
        /// is parsed with new Guid, which throws on a string that is not a GUID. Emptying the pool
        /// makes HasRunningTests false.
        /// </summary>
        internal List<Guid> GetRemainingRequestsGuid(Exception ex)
        {
            List<Guid> remainingRequestsGuid = new List<Guid>();
            foreach (HypervisorConnectionSetup req in myRunningTestPool.Values)
            {
                remainingRequestsGuid.Add(new Guid(req.ObjectGuid));
            }

            myRunningTestPool.Clear();
            return remainingRequestsGuid;
        }

        /// <summary>
        /// Indication whether the user requsted this test - or something had triggered this test
        /// We only show UI items/message when the user requested this test
        /// </summary>
        public bool UserConnectionTest
        {
            get { return myIsUserConnectionTest; }
            set { myIsUserConnectionTest = value; }
        }
    }
}
