/*
 * Event data for hypervisor connections added by a user, keyed by string.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class UserAddedHypervisorConnectionEventArgs : System.EventArgs
    {
        private Dictionary<string, paHypervisorConnection> _AddedHypervisors;
        /// <summary>
        /// Keeps the given dictionary instance as it is, including null. Unlike
        /// AddTreeRecordsCommitedEventArgs, no empty default is substituted.
        /// </summary>
        public UserAddedHypervisorConnectionEventArgs(Dictionary<string, paHypervisorConnection> addedHypervisors)
        {
            this.AddedHypervisors = addedHypervisors;
        }

        public Dictionary<string, paHypervisorConnection> AddedHypervisors
        {
            get { return _AddedHypervisors; }
            private set { _AddedHypervisors = value; }
        }
    }
}
