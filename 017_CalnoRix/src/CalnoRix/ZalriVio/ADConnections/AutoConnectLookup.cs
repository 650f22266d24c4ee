/*
 * Maps record ids to auto-connect states in a synchronized dictionary and exposes a shared
 * instance through LookUp. Reads and writes go through the indexer, which treats the empty-Guid id
 * as an alias for OrganizationId before it touches the dictionary. TryGetValue applies the same
 * alias but hands back the dictionary's own found flag.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using System;

namespace CalnoRix.ZalriVio.ADConnections
{
    public class AutoConnectLookup
    {
        /// <summary>
        /// Backs LookUp; nothing here creates an instance, so LookUp stays null until code in the
        /// same assembly assigns it.
        /// </summary>
        private static AutoConnectLookup _look_up;

        /// <summary>
        /// Holds the empty Guid's string form; any incoming id equal to it is redirected to
        /// OrganizationId.
        /// </summary>
        private readonly string _gloabalRecordId;

        public static AutoConnectLookup LookUp
        {
            get
            {
                return _look_up;
            }

            internal set
            {
                _look_up = value;
            }
        }

        public AutoConnectLookup()
        {
            this._gloabalRecordId = Guid.Empty.ToString();
            RecordsAutoConnectState = new SynchronizedDictionary<string, AutoConnectState>();
        }

        public SynchronizedDictionary<string, AutoConnectState> RecordsAutoConnectState
        {
            get;
            set;
        }

        public string OrganizationId
        {
            get; set;
        }

        public AutoConnectState this[string recordId]
        {
            get
            {
                // The alias is applied before the empty check, so an empty-Guid id with no
                // OrganizationId set takes the Inherit branch below.
                if (string.Compare(recordId, _gloabalRecordId, true) == 0)
                {
                    recordId = OrganizationId;
                }

                if (RecordsAutoConnectState == null || string.IsNullOrEmpty(recordId))
                {
                    return AutoConnectState.Inherit;
                }

                AutoConnectState state = AutoConnectState.Inherit;
                // The boolean result is ignored; whatever TryGetValue writes to the out value is
                // returned.
                RecordsAutoConnectState.TryGetValue(recordId, out state);

                return state;
            }
            set
            {
                if (string.IsNullOrEmpty(recordId))
                {
                    return;
                }

                if (string.Compare(recordId, _gloabalRecordId, true) == 0)
                {
                    recordId = OrganizationId;
                }

                // Recreates the dictionary if the public setter left it null, so a write never
                // fails on a missing store.
                if (RecordsAutoConnectState == null)
                {
                    RecordsAutoConnectState = new SynchronizedDictionary<string, AutoConnectState>();
                }

                // Writing the enum's default value deletes the key instead of storing it, so only
                // non-default states are kept.
                if (value == default(AutoConnectState))
                {
                    RecordsAutoConnectState.Remove(recordId);
                }
                else
                {
                    RecordsAutoConnectState[recordId] = value;
                }
            }
        }

        public bool TryGetValue(string organizationId, out AutoConnectState state)
        {
            if (string.Compare(organizationId, _gloabalRecordId, true) == 0)
            {
                organizationId = OrganizationId;
            }

            return RecordsAutoConnectState.TryGetValue(organizationId, out state);
        }
    }
}
