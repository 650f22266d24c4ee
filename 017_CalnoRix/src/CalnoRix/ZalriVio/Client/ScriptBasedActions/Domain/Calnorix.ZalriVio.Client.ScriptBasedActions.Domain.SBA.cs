/*
 * Keeps every version of one script-based action, keyed by version ID, and recomputes three latest
 * pointers as versions are added, updated, removed or change status. Add and Update subscribe to
 * each version's StatusChanged and InUseChanged events, and Remove unsubscribes, so later status
 * changes come back through SetLatestInstalledVersion or RefreshLatestVersion.
 * SetLatestInstalledVersion can only raise pointers. RefreshLatestVersion clears a pointer only
 * when it is the departing version, then rebuilds it from a sorted snapshot. The static helpers
 * expect an instruction's Tag to hold an SBAVersion, as CreateInsructionInfo sets it.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using log4net;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain
{
    /// <summary>
    /// Groups all versions that share one root ID and tracks the newest, newest installed and
    /// newest CloudStore version among them. The collection is guarded by cSync, but the Latest*
    /// properties are also written from event handlers outside the lock.
    /// </summary>
    public class SBA
    { 
        private string _sbaRootId;
        public string SBARootId
        {
            get { return _sbaRootId; }
            private set { _sbaRootId = value; }
        }

        /// <summary>
        /// Highest non-revoked version by CompareTo, whether downloaded or not.
        /// </summary>
        SBAVersion _latestVersion;
        public SBAVersion LatestVersion
        {
            get { return _latestVersion; }
            private set { _latestVersion = value; }
        }


        /// <summary>
        /// Highest non-revoked version whose status is Enabled, which is what IsDownloaded checks.
        /// </summary>
        SBAVersion _latestInstalledVersion;
        public SBAVersion LatestInstalledVersion
        {
            get { return _latestInstalledVersion; }
            private set { _latestInstalledVersion = value; }
        }

        /// <summary>
        /// Highest non-revoked version from the CloudStore source; IsPublishedOnDifferentName
        /// compares names against it.
        /// </summary>
        SBAVersion _latestCommunityVersion;
        public SBAVersion LatestCommunityVersion
        {
            get { return _latestCommunityVersion; }
            private set { _latestCommunityVersion = value; }
        }

        /// <summary>
        /// Keyed by SBAId; Add and Update reject versions with another root ID, so every entry
        /// shares this group's root.
        /// </summary>
        Dictionary<string, SBAVersion> _versionCollection = new Dictionary<string, SBAVersion>();

        /// <summary>
        /// Guards only the dictionary; the pointer fields are read and written outside it.
        /// </summary>
        object cSync = new object();

        public SBA(string sbaRootId)
        {
            SBARootId = sbaRootId;
        }

        public static bool IsDraft(string instructionId)
        {
            var version = GetVersion(instructionId);
            if (version != null)
            {
                return version.IsDraft;

            }
            return false;
        }
        public static bool IsDownloadedAndUsed(string instructionId)
        {
            var version = GetVersion(instructionId);
            if (version != null)
            {
                 // True only when the version is both flagged in use and in the Enabled status.
                 return version.IsInUse && version.IsDownloaded;

            }
            return false;
        }

        public static bool IsInUse(string instructionId)
        {
            var version = GetVersion(instructionId);
            if (version != null)
            {
                return version.IsInUse;

            }
            return false;

        }

        private static SBAVersion GetVersion(string instructionId)
        {
            var instr = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetInstruction(instructionId);
            // The as cast gives null when the Tag is not an SBAVersion, so IsDraft, IsInUse and
            // IsDownloadedAndUsed then return false.
            return instr.Tag as SBAVersion;
        }

        /// <summary>
        /// Adds a version. In case the same version ID already exists, its status is refreshed instead.
        /// </summary>
        /// <param name="version"></param>
        public void Add(SBAVersion version)
        {
            lock (cSync)
            {

                if (version.SBARootId != SBARootId)
                {
                    throw new ArgumentException("The SBA Root version doesn't match.");
                }


                // On a duplicate ID the stored instance is kept and the passed object is dropped;
                // RefreshStatus may fire StatusChanged synchronously, and because lock is
                // reentrant on the same thread, the handler's nested lock on cSync does not block.
                if (_versionCollection.ContainsKey(version.SBAId))
                {
                    _versionCollection[version.SBAId].RefreshStatus();
                    return;
                }
                // Back-reference read by HasUpdates and IsPublishedOnDifferentName; Remove clears
                // it.
                version.SBA = this;
                version.StatusChanged += Version_StatusChanged;
                version.InUseChanged += Version_InUseChanged;
                _versionCollection[version.SBAId] = version;

                // The new version is only compared against the current pointers, so it can raise
                // them but never lower them.
                SetLatestInstalledVersion(version);
            }
        }

        public void Update(SBAVersion version)
        {
            // Unlike Add, Update overwrites an entry with the same ID and sets both pointers
            // without the revoked, downloaded or CompareTo checks, so a lower or non-downloaded
            // version can become latest; LatestCommunityVersion is left unchanged.
            lock (cSync)
            {
                if (version.SBARootId != SBARootId)
                {
                    throw new ArgumentException("The SBA Root version doesn't match.");
                }

                version.SBA = this;
                _versionCollection[version.SBAId] = version;
                version.StatusChanged += Version_StatusChanged;
                version.InUseChanged += Version_InUseChanged;
                // bump to the top since a user may have changed the sources order and this version is now the valid one.
                LatestVersion = LatestInstalledVersion = version;

            }
        }

        /// <summary>
        /// Passing the current LatestInstalledVersion always matches RefreshLatestVersion's first
        /// check, even when it is null, so the installed pointer is always cleared and rebuilt by a
        /// full rescan; LatestVersion is cleared only if it is the same object.
        /// </summary>
        private void Version_InUseChanged(object sender, EventArgs e)
        {
            // checking in use status might mean a different version should become the latest installed one.
            RefreshLatestVersion(LatestInstalledVersion);
        }

        /// <summary>
        /// Removed a version 
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns>the removed version, or null in case it was not found.</returns>
        public SBAVersion Remove(string versionId)
        {
            lock (cSync)
            {
                SBAVersion versionToRemove;
                // An unknown ID leaves versionToRemove null, and that null is returned.
                if (_versionCollection.TryGetValue(versionId, out versionToRemove))
                {
                    bool res = _versionCollection.Remove(versionId);
                    versionToRemove.StatusChanged -= Version_StatusChanged;
                    versionToRemove.InUseChanged -= Version_InUseChanged;
                    // Detaching before the refresh means the version is no longer in the snapshot,
                    // so the rescan cannot choose it again.
                    versionToRemove.SBA = null;
                    // Called while cSync is held; RefreshLatestVersion locks cSync again, which
                    // the reentrant lock allows.
                    RefreshLatestVersion(versionToRemove);
                }

                return versionToRemove;
            }
        }

        public SBAVersion this[string id]
        {
            get
            {
                // Dictionary.TryGetValue throws on a null key, so null and empty IDs are answered
                // here without locking.
                if (string.IsNullOrEmpty(id))
                    return null;

                SBAVersion res = null;
                lock (cSync)
                {
                    _versionCollection.TryGetValue(id, out res);
                }
                return res;
            }
        }

        private void Version_StatusChanged(object sender, EventArgs e)
        {
            var version = sender as SBAVersion;
            if (version != null)
            {
                // Enabled can only raise the pointers; Revoked forces a recompute. Any other
                // status, such as NotDownloaded, leaves the pointers as they are.
                switch (version.Status)
                {

                    case SBAVersionStatus.Enabled:
                        SetLatestInstalledVersion(version);
                        break;
                    case SBAVersionStatus.Revoked:
                        RevokeVersion(version);
                        break;
                    default:
                        break;
                }
            }
        }

        private void RevokeVersion(SBAVersion versionToRemove)
        {
            RefreshLatestVersion(versionToRemove);

        }


        /// <summary>
        /// The parameter is compared by reference with the two pointers; LatestCommunityVersion is
        /// never cleared here, and the rescan can only raise it.
        /// </summary>
        private void RefreshLatestVersion(SBAVersion versionToRemove)
        {
            bool isRerfershNeeded = false;
            if (versionToRemove == LatestInstalledVersion)
            {
                isRerfershNeeded = true;
                LatestInstalledVersion = null;
            }
            if (versionToRemove == LatestVersion)
            {
                isRerfershNeeded = true;
                LatestVersion = null;
            }
            if (!isRerfershNeeded)
                return;

            // The values are copied under the lock and processed after it is released, so
            // SetLatestInstalledVersion runs without holding cSync.
            List<SBAVersion> versions = new List<SBAVersion>();

            lock (cSync)
            {
                versions.AddRange(_versionCollection.Values);
            }

            // With an empty collection, any pointer just cleared stays null.
            if (versions.Count == 0)
                return;

            // Sort uses SBAVersion.CompareTo, ascending by descriptor version. The loop starts at
            // the highest. With versions 1, 2 and 3 it visits 3 first, and 2 and 1 then fail the
            // strict less-than test. If 3 is revoked it is skipped and 2 becomes latest.
            versions.Sort();

            for (int n = versions.Count - 1; n >= 0; n--)
            {
                SetLatestInstalledVersion(versions[n]);
            }
        }


        /// <summary>
        /// Raise-only update: each pointer is replaced only when it is null or compares strictly
        /// lower, so equal versions keep the one seen first. Revoked versions affect none of the
        /// three pointers.
        /// </summary>
        private void SetLatestInstalledVersion(SBAVersion versionToRemove)
        {
            if (versionToRemove.IsRevoked)
                return;

                if (LatestVersion == null)
                {
                    LatestVersion = versionToRemove;
                }
                else if (LatestVersion.CompareTo(versionToRemove) < 0)
                {
                    LatestVersion = versionToRemove;
                }

                // Only versions in the Enabled status qualify for LatestInstalledVersion.
                if (versionToRemove.IsDownloaded)
                {

                if (LatestInstalledVersion == null)
                {
                    LatestInstalledVersion = versionToRemove;
                }
                else if (LatestInstalledVersion.CompareTo(versionToRemove) < 0)
                {
                    LatestInstalledVersion = versionToRemove;
                }
            }
            // The community check runs for every non-revoked version, downloaded or not.
            CheckLatestPubishedVerions(versionToRemove);
        }

        /// <summary>
        /// Only non-revoked CloudStore versions count as community versions, and the highest one
        /// wins.
        /// </summary>
        private void CheckLatestPubishedVerions(SBAVersion versionToRemove)
        {
            if (versionToRemove.Source != RepositoryType.CloudStore)
                return;
            if (versionToRemove.IsRevoked)
                return;
            if (LatestCommunityVersion == null)
            {
                LatestCommunityVersion = versionToRemove;
            }
            else if (LatestCommunityVersion.CompareTo(versionToRemove) < 0)
            {
                LatestCommunityVersion = versionToRemove;
            }

        }

        public int Count
        {
            // Read by SBACollection.RemoveVersion to drop a group once its last version is gone.
            get { return _versionCollection.Count; }
        }

        /// <summary>
        /// Gets the highest version.
        /// Will return null in case there aren't any.
        /// </summary>
        /// <returns></returns>
        public SBAVersion GetInvalidVersion()
        {
            List<SBAVersion> versions = new List<SBAVersion>();

            lock (cSync)
            {
                versions.AddRange(_versionCollection.Values);
            }

            if (versions.Count == 0)
                return null;

            // Sorted ascending, so the last element is the highest. Unlike RefreshLatestVersion,
            // revoked and non-downloaded versions are included.
            versions.Sort();
            return versions[versions.Count - 1];

        }

        public List<string> GetAllVersionIds()
        {
            lock (cSync)
            {
                // Returns a copy, so callers can iterate it while versions are added or removed.
                var res = new List<string>();
                res.AddRange(_versionCollection.Keys);
                return res;
            }
        }


    }
}
