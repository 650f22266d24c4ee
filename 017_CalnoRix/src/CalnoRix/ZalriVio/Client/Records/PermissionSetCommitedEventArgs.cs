/*
 * Event data carrying the security-policy record updates of a committed permission set, keyed by
 * string.
 */
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class PermissionSetCommitedEventArgs : System.EventArgs
    {

        private Dictionary<string, SecurityPolicyRecordUpdate> _RecordsUpdtaes;
        /// <summary>
        /// Stores the caller's dictionary instance itself rather than a copy, and the public setter
        /// lets it be replaced later.
        /// </summary>
        public PermissionSetCommitedEventArgs(Dictionary<string, SecurityPolicyRecordUpdate> _records)
        {
            RecordsUpdtaes = _records;
        }

        public Dictionary<string, SecurityPolicyRecordUpdate> RecordsUpdtaes
        {
            get { return this._RecordsUpdtaes; }
            set { this._RecordsUpdtaes = value; }
        }
    }
}
