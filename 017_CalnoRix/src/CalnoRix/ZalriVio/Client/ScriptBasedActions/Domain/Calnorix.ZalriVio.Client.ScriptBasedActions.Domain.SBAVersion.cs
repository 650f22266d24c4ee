/*
 * Wraps one SBADescriptor from a given repository source and derives a status from it: Revoked if
 * the descriptor is revoked, Enabled if it has an execution descriptor, otherwise NotDownloaded.
 * Status and in-use changes raise events that the owning SBA uses to recompute its latest
 * pointers. Revoked is terminal: the Status setter ignores further changes once Revoked, and the
 * update methods throw. The class also holds an optional download request to report downloading,
 * installing and error state. It orders versions by descriptor version and builds the
 * InstructionInfo whose Tag points back to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using SBAStatus = CalnoRix.ZalriVio.Store.Domain.SBAStatus;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using log4net;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain
{
    public class SBAVersion : IComparable<SBAVersion>
    {

        /// <summary>
        /// Used as both the instruction Category and its SecurityCategory.
        /// </summary>
        public const string SBA_Instruction_Category = "Script Actions";
        SBADescriptor _sbaDescriptor;
        public SBADescriptor SBADescriptor
        {
            get { return _sbaDescriptor; }
            set { _sbaDescriptor = value; }
        }

        RepositoryType _source;
        public RepositoryType Source
        {
            get { return _source; }
            set { _source = value; }
        }

        SBA _sba;
        public SBA SBA
        {
            get { return _sba; }
            // Set by SBA.Add and SBA.Update and cleared by SBA.Remove; null while the version
            // belongs to no group.
            internal set { _sba = value; }
        }
        /// <summary>
        /// The constructor writes this field directly, so no StatusChanged event fires during
        /// construction.
        /// </summary>
        SBAVersionStatus _status;

        public SBAVersion(SBADescriptor sba, RepositoryType source)
        {
            SBADescriptor = sba;
            Source = source;
            _status = SetStatus(sba);
        }

        /// <summary>
        /// Computes a status and sets nothing. A revoked descriptor wins even when an execution
        /// descriptor is present.
        /// </summary>
        private SBAVersionStatus SetStatus(SBADescriptor sba)
        {
            var res = SBAVersionStatus.NotDownloaded;
            //completely disable usage of a script marked as revoked, regardless of the ExecutionDescriptor
            if (sba.eStatus == SBAStatus.Revoked)
                res = SBAVersionStatus.Revoked;
            else if (sba.ExecutionDescriptor != null)
                res = SBAVersionStatus.Enabled;

            return res;
        }

        public string SBAId
        {
            get
            {
                return SBADescriptor.SBAId;
            }
        }
        public string SBARootId
        {
            get
            {
                return SBADescriptor.RootSBAId;
            }
        }


        public SBAVersionStatus Status
        {
            get
            {
                return _status;
            }

            private set
            {
                // Assigning the same value raises no event. Once Revoked, every assignment is
                // ignored, so RefreshStatus can never bring a revoked version back.
                if (_status == value || _status == SBAVersionStatus.Revoked)
                    return;

                _status = value;
                // Handlers run synchronously on the caller's thread, so the owning SBA's pointers
                // are updated before the setter returns.
                FireOnStatusChanged();
            }
        }

        /// <summary>
        /// Returns true of the version was downloaded.
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                // Downloaded is the same as Enabled, which is reached through an execution
                // descriptor, UpdateDownloadedScript or SetExecutionDescriptor.
                return _status == SBAVersionStatus.Enabled;
            }
        }

        /// <summary>
        /// Returns true if the version is in the ZalriVio file
        /// </summary>
        public bool IsDraft
        {
            get
            {
                return (Source == RepositoryType.File);
            }
        }



        /// <summary>
        /// Returns true of the version is revoked.
        /// </summary>
        public bool IsRevoked
        {
            get
            {
                return _status == SBAVersionStatus.Revoked;
            }
        }


        bool _isInUse;
        public bool IsInUse
        {
            get
            {
                return _isInUse;
            }
            set
            {
                // InUseChanged fires only when the flag actually flips.
                if (_isInUse == value)
                    return;

                _isInUse = value;

                FireOnInUseChanged();
            }
        }


        /// <summary>
        /// May be used in case it's in use, otherwise only if it's not revoked
        /// </summary>
        public bool MayBeUsed
        {
            get
            {
                // False only for a revoked version that is not in use; a revoked but in-use
                // version still returns true.
                return IsInUse || !IsRevoked;

            }
        }

        public bool IsPublishedOnDifferentName(out string originalName)
        {
            originalName = null;

            // False when the version belongs to no group or the group has no community version.
            var versionSba = this.SBA;
            if (versionSba == null)
                return false;

            var bestValidVersion = versionSba.LatestCommunityVersion;
            if (bestValidVersion == null)
                return false;

            // Case-insensitive: a community name Backup against this name backup returns false.
            // Backup v2 against backup returns true and passes out Backup v2.
            if (String.Compare(bestValidVersion.SBADescriptor.Name, SBADescriptor.Name, true) != 0)
            {
                originalName = bestValidVersion.SBADescriptor.Name;
                return true;

            }

            return false;
        }



        #region IComparable<SBAVersion> Members

        public int CompareTo(SBAVersion other)
        {
            // Null sorts below any instance. A missing descriptor sorts below a present one, and
            // two missing descriptors are equal. Otherwise the result comes from comparing the two
            // GetVersion() values.
            if (other == null)
                return 1;

            if (other.SBADescriptor == null)
                return SBADescriptor == null ? 0 : 1;

            if (SBADescriptor == null)
                return -1;

            return SBADescriptor.GetVersion().CompareTo(other.SBADescriptor.GetVersion());

        }

        #endregion

        /// <summary>
        /// Revokes a version of a SBA script
        /// </summary>
        public void Revoke()
        {
            // Fires StatusChanged once unless already revoked; the owning SBA then rebuilds any
            // pointer that was this version.
            Status = SBAVersionStatus.Revoked;
        }

        /// <summary>
        /// Refresh the downloaded status
        /// </summary>
        public void UpdateDownloadedScript()
        {
            // Throws where the Status setter would silently ignore the change, so callers learn
            // the update was refused.
            if (_status == SBAVersionStatus.Revoked)
                throw new InvalidOperationException("Revoked action could not be updated.");

            Status = SBAVersionStatus.Enabled;
        }
        public void RefreshStatus()
        {
            // Can move Enabled back to NotDownloaded when the descriptor lost its execution
            // descriptor, or to Revoked when the descriptor is now revoked; it cannot leave
            // Revoked.
            Status = SetStatus(SBADescriptor);
        }

        internal void SetExecutionDescriptor(SBAExecutionDescriptor executiondescriptor)
        {
            if (_status == SBAVersionStatus.Revoked)
                throw new InvalidOperationException("Revoked action could not be updated.");

            // The descriptor is updated before the status so StatusChanged handlers already see
            // the new execution descriptor.
            SBADescriptor.ExecutionDescriptor = executiondescriptor;
            Status = SBAVersionStatus.Enabled;
        }

        #region "Events"

        EventHandler _statusChanged;

        public event EventHandler StatusChanged
        {
            add
            {

                // Lock-free subscribe: CompareExchange stores the combined delegate only if the
                // field still holds the snapshot. If another thread changed it meanwhile, the
                // returned value becomes the new snapshot and the combine is retried.
                EventHandler handler = _statusChanged;
                EventHandler previous;

                do
                {
                    previous = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(previous, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _statusChanged, newHandler, previous);
                } while (handler != previous);
            }

            remove
            {

                EventHandler handler = _statusChanged;
                EventHandler previous;

                do
                {
                    previous = handler;
                    // Same retry loop as add, with Delegate.Remove; removing a handler that is not
                    // subscribed leaves the list unchanged.
                    EventHandler newHandler = (EventHandler)Delegate.Remove(previous, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _statusChanged, newHandler, previous);
                } while (handler != previous);
            }
        }


        /// <summary>
        /// Backing delegate for InUseChanged, updated with the same CompareExchange retry loops as
        /// StatusChanged.
        /// </summary>
        EventHandler _inUseChanged;

        public event EventHandler InUseChanged
        {
            add
            {

                EventHandler handler = _inUseChanged;
                EventHandler previous;

                do
                {
                    previous = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(previous, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _inUseChanged, newHandler, previous);
                } while (handler != previous);
            }

            remove
            {

                EventHandler handler = _inUseChanged;
                EventHandler previous;

                do
                {
                    previous = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(previous, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _inUseChanged, newHandler, previous);
                } while (handler != previous);
            }
        }



        private void FireOnStatusChanged()
        {
            // Handlers run synchronously on the thread that changed the status.
            if (_statusChanged != null)
                _statusChanged(this, EventArgs.Empty);
        }

        private void FireOnInUseChanged()
        {
            if (_inUseChanged != null)
                _inUseChanged(this, EventArgs.Empty);
        }

        #endregion

        internal void UpdateDescriptorMetaData(SBADescriptor metaData)
        {
            SBADescriptor.UpdateMetaData(metaData);
            // Status is recomputed after the metadata merge. If the merged descriptor is revoked,
            // the version becomes Revoked and StatusChanged fires.
            RefreshStatus();
        }

        /// <summary>
        /// At most one request is held; each property below copies it to a local once so its checks
        /// and reads use the same object.
        /// </summary>
        SBACloudRequest _downloadRequest;
        public void SetDownloadRequest(SBACloudRequest request)
        {
            _downloadRequest = request;
        }

        /// <summary>
        /// Gets whether the version is being downloaded
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                var req = _downloadRequest;
                if (req != null)
                {
                    // No request means not downloading; a request counts as downloading until it
                    // reports IsCompleted.
                    return !req.IsCompleted;
                }
                return false;
            }
        }
        public bool IsDownloadingError
        {
            get
            {
                var req = _downloadRequest;
                if (req != null)
                {
                    // An error is reported only for a completed, unsuccessful request; a pending
                    // request gives false.
                    if (req.IsCompleted)
                        return !req.Success;
                }
                return false;
            }
        }

        //Use it to flag that the error was already reported, and we don't want it to interrupt the execution of a new ScriptAsatAction.
        public string ResetDownloadError()
        {
            var req = _downloadRequest;
            string res = null;
            if (req != null)
            {
                // The request is dropped only when it completed with failure, and then its message
                // is returned; otherwise null is returned and the request is kept.
                if (req.IsCompleted)
                {
                    if (!req.Success)
                    {
                        res = req.ErrorMessage;
                        _downloadRequest = null;
                    }
                }
            }
            return res;
        }

        internal void ResetToNotDownloaded()
        {
            // Clearing the execution descriptor keeps a later RefreshStatus at NotDownloaded. For
            // a revoked version the descriptor is still cleared, but the status stays Revoked.
            SBADescriptor.ExecutionDescriptor = null;
            Status = SBAVersionStatus.NotDownloaded;

        }

        /// <summary>
        /// Gets the insrtruction ID of both cu script files and script based actions
        /// </summary>
        public string InstructionId
        {
            get
            {
                // File drafts use their own SBAId; every other version of a root shares the root
                // ID, matching the ID CreateInsructionInfo assigns.
                if (Source == RepositoryType.File)
                    return SBAId;

                return SBARootId;
            }
        }

        public override string ToString()
        {
            var sbaDesc = SBADescriptor;
            if (sbaDesc == null)
                return base.ToString();

            return $"{sbaDesc.Name}";

        }

        public bool HasUpdates
        {
            get
            {
                bool res = false;
                var sba = this.SBA;
                if (sba != null)
                {
                    var latestValidVersion = sba.LatestVersion;
                    // True only when another version is the group's latest and it is neither being
                    // downloaded nor in the Enabled status. For example, this is 1.0 while 2.0 is
                    // NotDownloaded with no request.
                    if (latestValidVersion != null && latestValidVersion != this)
                    {
                        if (!latestValidVersion.IsDownloading && !latestValidVersion.IsDownloaded)
                        {
                            res = true;
                        }
                    }
                }
                return res;
            }
        }

        public InstructionInfo CreateInsructionInfo()
        {

            var sbaDescriptor = SBADescriptor;

            // The execution descriptor is preferred, then the descriptor's SummaryRow; with
            // neither, the method throws.
            var executionDescriptor = SBADescriptor.ExecutionDescriptor;

            EntityTypeSet allowedEntityTypes;
            long atomicEntityEx;
            ushort executionContext;
            int timeout;
            if (executionDescriptor != null)
            {
                // UpgradeEntityTypes is called before GetAllowedEntityTypes is read.
                executionDescriptor.UpgradeEntityTypes();
                allowedEntityTypes = executionDescriptor.GetAllowedEntityTypes();
                atomicEntityEx = executionDescriptor.AtomicEntityEx;
                executionContext = executionDescriptor.ExecutionContext;
                timeout = executionDescriptor.Timeout;
            }
            else if (sbaDescriptor.SummaryRow != null)
            {
                allowedEntityTypes = sbaDescriptor.SummaryRow.GetAllowedEntityTypes();
                atomicEntityEx = sbaDescriptor.SummaryRow.AtomicEntityEx;
                executionContext = sbaDescriptor.SummaryRow.ExecutionContext;
                timeout = sbaDescriptor.SummaryRow.Timeout;
            }
            else
            {
                throw new InvalidOperationException("SBA version could not be used for instructions because it is missing the execution descriptor.");

            }

            var res = new InstructionInfo();
            // Drafts get their own SBAId and a (Draft) title suffix, so a draft and the published
            // versions of the same root appear as separate instructions.
            if (Source == RepositoryType.File)
            {
                res.ID = SBAId;
                res.Title = string.Format("{0} (Draft)", sbaDescriptor.Name);

            }
            else
            {
                res.ID = SBARootId;
                res.Title = sbaDescriptor.Name;

            }
            res.Description = sbaDescriptor.Description;
            res.Browsable = true;
            res.IsAuditable = true;
            res.IsPemission = true;
            res.FillAllowedEntities(allowedEntityTypes.Select(r => (ulong)r).ToList());
            res.AtomicEntity = atomicEntityEx;
            // An empty or null category falls back to InstructionFactory.ebCATEGORY_ORGANIZATION.
            res.ActionCategory = string.IsNullOrEmpty(sbaDescriptor.Category) ? InstructionFactory.ebCATEGORY_ORGANIZATION : sbaDescriptor.Category;
            res.Category = SBA_Instruction_Category;
            res.DefaultTimeoutInSec = timeout;
            res.ExecutionContext = (eActionExecutionContext)executionContext;
            res.IsPersistentConnection = true;
            res.ActionHandler = ActionHandler.SBAComponentInfo;
            res.EventHandler = ActionEventHandler.SBAComponentInfo;
            res.IsSBA = true;

            // SBA.GetVersion reads this Tag back to answer IsDraft, IsInUse and
            // IsDownloadedAndUsed.
            res.Tag = this;
            res.SecurityCategory = SBAVersion.SBA_Instruction_Category;
            return res;
        }

        internal void ClearDownloadRequest()
        {
            // Without a request, IsDownloading, IsDownloadingError and IsInstalling all return
            // false.
            _downloadRequest = null;
        }

        public bool IsInstalling
        {
            get
            {
                var req = _downloadRequest;
                if (req != null)
                {
                    return req.IsInstalling;
                }
                return false;
            }
        }

        internal void SetInstallError(string errorMessage)
        {
            var req = _downloadRequest;
            // Does nothing when no request is held; otherwise it records the message on the
            // request and clears its installing flag.
            if (req == null)
                return;

            req.SetError(new Exception(errorMessage));
            req.IsInstalling = false;
        }

        internal void BeginInstalling()
        {
            var req = _downloadRequest;
            // Does nothing when no download request is held, so IsInstalling stays false.
            if (req == null)
                return;

            req.IsInstalling = true;
        }
    }

}
