/*
 * Keeps script-based actions keyed by root id in a synchronized dictionary and routes
 * version-level add, edit, remove and lookup calls to the matching SBA. RemoveVersion drops an SBA
 * once its last version is removed.
 */
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain
{
    public class SBACollection : SynchronizedDictionary<string, SBA>
    {
        public SBACollection() : base()
        {
        }

        public SBAVersion RemoveVersion(string rootVersionId, string versionId)
        {
            SBA sba;
            // An unknown root id yields null rather than throwing.
            if (!TryGetValue(rootVersionId, out sba))
            {
                return null;
            }

            var removed = sba.Remove(versionId);
            if (sba.Count == 0)
            {
                // no more versions, remove sba
                this.Remove(rootVersionId);
            }
            return removed;
        }

        public void AddVersion(SBAVersion version)
        {
            SBA sba = null;

            // When the version already carries its SBA, that SBA is stored only if no entry exists
            // for its root id; an existing entry is left as is and the version is not added to it.
            if (version.SBA != null)
            {
                if (!this.ContainsKey(version.SBA.SBARootId))
                {
                    this[version.SBA.SBARootId] = version.SBA;
                }
            }
            else
            {
                // Otherwise the version joins the SBA already stored for its root id, or a new SBA
                // is created to hold it.
                if (this.TryGetValue(version.SBARootId, out sba))
                {
                    sba.Add(version);
                    return;
                }


                sba = new SBA(version.SBARootId);
                sba.Add(version);
                this[version.SBARootId] = sba;
            }
        }

        public void EditVersion(SBAVersion version)
        {
            SBA sba;
            // Edits for a root id that is not stored are ignored.
            if (TryGetValue(version.SBARootId, out sba))
            {
                sba.Update(version);
            }
        }

        public void Add(SBA sba)
        {
            // The indexer replaces any SBA already stored under the same root id.
            this[sba.SBARootId] = sba;
        }

        public SBAVersion TryGetVersion(string rootId, string versionid)
        {
            SBA sba;
            if (!TryGetValue(rootId, out sba))
            {
                return null;
            }

            return sba[versionid];
        }
    }
}
