/*
 * Keeps RDPProperties per record id in a process-wide lookup that LookUp creates lazily.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Collections;
    using System.Collections.Generic;
    public class RDPPropertiesLookup
    {
        private SynchronizedDictionary<string, RDPProperties> _rdpPropertiesCollection;
        private static RDPPropertiesLookup _lookup;
        public RDPPropertiesLookup()
        {
            RDPPropertiesCollection = new SynchronizedDictionary<string, RDPProperties>();
        }

        public SynchronizedDictionary<string, RDPProperties> RDPPropertiesCollection
        {
            get { return _rdpPropertiesCollection; }
            set { _rdpPropertiesCollection = value; }
        }

        /// <summary>
        /// LookUp never returns null. The getter creates an instance on first read, and assigning
        /// null installs a new empty one.
        /// </summary>
        public static RDPPropertiesLookup LookUp
        {
            get
            {
                if (_lookup == null)
                    _lookup = new RDPPropertiesLookup();
                return _lookup;
            }
            set
            {
                _lookup = value;
                if (_lookup == null)
                    _lookup = new RDPPropertiesLookup();
            }
        }

        /// <summary>
        /// Reads return null for a null or empty id, an unknown id, or a collection that was set to
        /// null.
        /// </summary>
        public RDPProperties this[string recordId]
        {
            get
            {
                if (RDPPropertiesCollection == null || string.IsNullOrEmpty(recordId))
                    return null;
                RDPProperties rdp = null;
                bool result = RDPPropertiesCollection.TryGetValue(recordId, out rdp);
                return rdp;
            }

            // Writes ignore a null or empty id and rebuild the collection if it was set to null. A
            // null value removes the entry, so null is never stored.
            set
            {
                if (string.IsNullOrEmpty(recordId))
                    return;

                if (RDPPropertiesCollection == null)
                    RDPPropertiesCollection = new SynchronizedDictionary<string, RDPProperties>();

                if (value == null)
                {
                    RDPPropertiesCollection.Remove(recordId);
                    return;
                }

                RDPPropertiesCollection[recordId] = value;
            }
        }

    }
}
