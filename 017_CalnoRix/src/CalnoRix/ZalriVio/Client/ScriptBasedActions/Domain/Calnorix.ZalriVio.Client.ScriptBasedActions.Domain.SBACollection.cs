/*
 * Maps root IDs to SBA groups on top of SynchronizedDictionary, creating a group when the first
 * version of a root arrives and dropping it when RemoveVersion leaves it empty. Version-level
 * calls go to the group's Add, Update, Remove and indexer, so the rules on duplicates and latest
 * pointers live in SBA.
 */
using System.Collections.Generic;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain
{
    public class SBACollection : SynchronizedDictionary<string, SBA>
    {
        public SBACollection()
        {
        }

        public SBAVersion RemoveVersion(string rootVersionId, string versionId)
        {
            SBA sba;
            // An unknown root returns null without touching any group.
            if (!TryGetValue(rootVersionId, out sba))
                return null;
            
            var versionToRemove = sba.Remove(versionId);
            // An emptied group is dropped, so the next AddVersion for this root builds a fresh
            // SBA.
            if (sba.Count == 0)
            {
                Remove(rootVersionId);
            }
            return versionToRemove;
        }

        public void AddVersion(SBAVersion version)
        {
            SBA sba = null;


            // A version already attached to a group is not added again; only its group is
            // registered under the root if that key is missing.
            if (version.SBA != null)
            {
                if (!this.ContainsKey(version.SBA.SBARootId))
                {
                    this[version.SBA.SBARootId] = version.SBA;
                }
            }
            else
            {
                // With an existing group, a duplicate version ID only refreshes the stored
                // version's status.
                if (TryGetValue(version.SBARootId, out sba))
                {
                    sba.Add(version);
                    return;
                }

                sba = new SBA(version.SBARootId);
                sba.Add(version);


                // sba.Add set version.SBA to the new group, so this stores the new group under its
                // root ID.
                this[version.SBA.SBARootId] = version.SBA;
            }
        }

        public void EditVersion(SBAVersion version)
        {
            SBA sba;
            // Edits for a root with no group are ignored.
            if (TryGetValue(version.SBARootId, out sba))
            {
                sba.Update(version);
            }
        }

        public void Add(SBA sba)
        {
            this[sba.SBARootId] = sba;
        }

        public SBAVersion TryGetVersion(string rootId, string versionid)
        {
            SBA sba;
            if (!TryGetValue(rootId, out sba))
                return null;

            // Null when the root is unknown, the ID is null or empty, or the version is absent.
            return sba[versionid];
        }
    }
}
