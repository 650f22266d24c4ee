/*
 * Maps record ids to stored RDP credential strings in a synchronized dictionary and exposes a
 * shared instance through LookUp, which stays null until code in the same assembly assigns it. All
 * access goes through the indexer, which ignores empty ids.
 */
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.ADConnections
{
    public class RDPCredentialsLookup
    {
        private static RDPCredentialsLookup _look_up;

        public static RDPCredentialsLookup LookUp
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

        public RDPCredentialsLookup()
        {
            RecordsRDPCreds = new SynchronizedDictionary<string, string>();
        }

        public SynchronizedDictionary<string, string> RecordsRDPCreds
        {
            get;
            set;
        }

        public string this[string recordId]
        {
            get
            {
                // A null dictionary or an empty id reads as null without any lookup.
                if (RecordsRDPCreds == null || string.IsNullOrEmpty(recordId))
                {
                    return null;
                }

                string PWD = null;
                // The found flag is ignored; the out value is returned as is.
                RecordsRDPCreds.TryGetValue(recordId, out PWD);

                return PWD;
            }
            set
            {
                if (string.IsNullOrEmpty(recordId))
                {
                    return;
                }

                // Recreates the dictionary if the public setter left it null.
                if (RecordsRDPCreds == null)
                {
                    RecordsRDPCreds = new SynchronizedDictionary<string, string>();
                }

                // Assigning null or an empty string deletes the entry, so this indexer never
                // stores an empty credential.
                if (string.IsNullOrEmpty(value))
                {
                    RecordsRDPCreds.Remove(recordId);
                }
                else
                {
                    RecordsRDPCreds[recordId] = value;
                }
            }
        }
    }
}
