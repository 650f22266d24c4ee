using FolderTreeSync;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.TableCreation;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Threading;
using CalnoRix.Threading.Runspaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting {
    public class PacketManager : IPacketManager, ICurrentPackageInfo, ICurrentChainInfo, IPackageStorageInfo {
        protected static readonly ILog log = LogManager.GetLogger(
                     System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Current chain 
        /// </summary>
        private ZalriVioPackageChain _currentChain;

        /// <summary>
        /// History of save chains
        /// </summary>
        private List<PackageBatch> _history;

        /// <summary>
        /// Object which will be used as a synchronization root
        /// </summary>
        private object _locker = new object();


        /// <summary>
        /// Historical reporting factory instance
        /// </summary>
        protected IHistoricalReportingFactory _hrFactory;

        /// <summary>
        /// Provides writers instances
        /// </summary>
        private readonly IWritersProvider _writersProvider;

        /// <summary>
        /// activity table schema adapter of running uploaders
        /// </summary>
        private readonly ActivitySchemaAdapterClient _schemaAdapterClient;

        /// <summary>
        /// Cache activity settings instance
        /// </summary>
        protected readonly ICacheActivitySettings _settings;

        /// <summary>
        /// Local package storage
        /// </summary>
        protected PackageStorage _packageStorage;

        /// <summary>
        /// Marks that a package manager is ready. 
        /// </summary>
        protected bool loaded;

        /// <summary>
        /// Object which will be used as a synchronization root
        /// </summary>
        protected object _syncRoot;

        /// <summary>
        /// Script block execution underlying runspace object instance
        /// </summary>
        protected BackgroundWorkerRunspace _runspace;

        /// <summary>
        /// Kind of activity
        /// </summary>
        private readonly ActivityTypes _activityKind;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PacketManager(  ActivityTypes activityKind
                             , IHistoricalReportingFactory factory
                             , IWritersProvider writersProvider
                             , ActivitySchemaAdapterClient schemaAdapterClient
                             , ICacheActivitySettings settings) {
            _hrFactory = factory;
            _writersProvider = writersProvider;
            _schemaAdapterClient = schemaAdapterClient;
            _settings = settings;
            _activityKind = activityKind;

            // Storage enforces the overall disk limit. MaxSizeInBytes bounds the total, while
            // package limits come from MaxPacketSizeInBytes and MaxPacketTimeInMinutes.
            _packageStorage = new PackageStorage(_settings.MaxSizeInBytes, factory);
            // All flushes run as jobs on this runspace, each tagged with its chain id so it can be
            // cleared per chain.
            _runspace = RunspaceFactory.Create<BackgroundWorkerRunspace>("ActivityPackageMgr");
            _syncRoot = new object();
        }

        /// <summary>
        /// Current package chain 
        /// </summary>
        public ZalriVioPackageChain CurrentChain => _currentChain;

        /// <summary>
        /// Historical reporting instance of the factory
        /// </summary>
        public IHistoricalReportingFactory Factory => _hrFactory;

        /// <summary>
        /// Kind of activity
        /// </summary>
        public ActivityTypes ActivityKind => _activityKind;

        /// <summary>
        /// schema adapter of running uploaders
        /// </summary>
        public ActivitySchemaAdapterClient SchemaAdapter => _schemaAdapterClient;

        /// <summary>
        /// Start new chain
        /// </summary>
        /// <param name="context">update context</param>
        /// <param name="schemaVersion">schemaVersion instance for the new chain's schema adapter</param>
        public virtual void StartNewChain(ActivityUpdateContext context, SchemaVersion schemaVersion) {
            ZalriVioPackageChain prev = _currentChain;
            // Pending flush jobs of the old chain are cleared before closing it, so none can write
            // into a package after it is sealed.
            if (null != _currentChain) {
                // Notify all update task to stop running & clear all updates by the current chain
                _runspace.Clear((job) => (Guid)job.Tag == _currentChain.ChainId);
                Close(prev);
            }
            _currentChain = new ZalriVioPackageChain(this);
            var package = _currentChain.CreateFirstPackage(ActivityKind, schemaVersion);
            // The first package must be Active before Append queues the opening context. Otherwise
            // the flush would find no working package to write into.
            ChangePackageStatus(package.Descriptor, ZalriVioPackageDescriptor.STATUS_ACTIVE);
            Append($"first-pkg-{package.Id}", context);
        }

        /// <summary>
        /// Invalidate wrong chains
        /// nuke non-mathcing packages from storage
        /// Close current chain if needed
        /// </summary>
        public virtual void InvalidateChains(out bool currentChainFaulted) {
            currentChainFaulted = false;

            //collect all non-match chains
            HashSet<Guid> nonMatchChains = new HashSet<Guid>();
            foreach (PackageBatch chain in _history) {
                // An empty chain yields null and is treated as non-matching, so it is removed as
                // well.
                ZalriVioPackageDescriptor descriptor = chain.Packages.FirstOrDefault();
                if (descriptor != null && CheckDbVersion(descriptor))
                    continue;
                bool isAdd = nonMatchChains.Add(chain.ID);
            }

            // Stop all package tasks including current chain
            _runspace.Clear((job) => nonMatchChains.Contains((Guid)job.Tag));

            foreach (Guid chainId in nonMatchChains) {
                RemoveFaultChain(chainId);
            }

            //update history chain list
            int numOfChainsRemoved = _history.RemoveAll((entry) => nonMatchChains.Contains(entry.ID));

            // The current chain is not in _history until closed, so its working package is checked
            // separately against the schema.
            if (_currentChain != null) {
                var workingPackage = _currentChain.WorkingPackage;
                if (workingPackage != null) {
                    if (!CheckDbVersion(workingPackage.Descriptor)) {
                        // Stop all package tasks including current chain
                        _runspace.Clear((job) => (Guid)job.Tag == _currentChain.ChainId);
                        // The id is read before Close, because Close and RemoveFaultChain both act
                        // on this chain.
                        Guid chainId = _currentChain.ChainId;
                        Close(_currentChain);
                        RemoveFaultChain(chainId);
                        currentChainFaulted = true;
                    }
                }
            }
        }

        /// <summary>
        /// Close current package chain
        /// </summary>
        public virtual void Close() {
            var chain = _currentChain;
            if (null == chain) return;
            Close(chain);
            // The field is cleared only after Close has recorded the chain in history. Until then,
            // readers of _currentChain still see the old chain.
            _currentChain = null;
        }
        /// <summary>
        /// Close package chain
        /// </summary>
        /// <param name="chain">chain to close</param>
        public virtual void Close(ZalriVioPackageChain chain) {
            if (null == chain) return;

            // Seal changes of workgin package
            var workingPackage = chain.WorkingPackage;
            if (null != workingPackage) {
                // Only a package that has received writes is closed and enqueued. An Active
                // package with no flushed data is left as it is.
                if (workingPackage.Descriptor.Status == PackageStatus.Updating) // Don't close package in Flush!
                    ClosePackage(workingPackage);
            }

            // Write end chain time
            chain.EndTimeUTC = ZalriVioSession.UtcNow;
            var item = new PackageBatch() {
                ID = chain.ChainId,
                Packages = chain.Packages.ToList(),
            };
            // Every closed chain is recorded in history. ReleaseExcessPackages and
            // InvalidateChains work from this list.
            _history.Add(item);
        }

        /// <summary>
        /// Flush package to the underlying storage
        /// </summary>
        /// <param name="updates"> update context</param>
        private void FlushUpdates(ActivityUpdateContext[] updates, ZalriVioPackageChain ownerChain, string correlationId) {
            // Current chain gratantees that until the end of this routine the internal package instance isn't lost
            log.Info($"Flush updates.Count={updates.Length} ownerChain={ownerChain.ChainId} correlationId={correlationId}");
            // This is a snapshot of the current chain. CheckForNull compares it with the chain
            // captured when the job was queued, so updates queued for a replaced chain are
            // discarded.
            var chain = _currentChain;
            //validate ownerChain is the currentChain
            ZalriVioPackage workingPackage;
            if (!CheckForNull(ownerChain, correlationId, chain, updates, out workingPackage))
                return;

            // Prepare metrics
            int entriesWritten = 0;
            long bytesWritten = 0;
            Stopwatch flushTimer = Stopwatch.StartNew();
            PackageLogger.FlushingUpdates(correlationId);
            try {
                // Try push updates to the current package
                // Package internal critical section garantees that two distinct write sessions are exclusive
                // It is possible that the current chain, will change while this call is being processed, hence working pacjage might
                // be replaced during a call. It is ok because it is done synchronously with the current package critical section blocks.
                // Package close happens under the same critical section and it is always happenning synchronously after a flush,
                // hence it is guaranteed that the data of the updates buffer is flushed to the package before the package will be closed.
                // In a case that the current chain is experiences a fault and will be termintaed it is updated in a synchronized manner as
                // well. Which means that if we've updated the current package evertyhing is going to be cleaned up later. If the updater is
                // about to update the current chain it means that we didn't updated the package itself. Hence there is not a chance to write
                // unused updates.

                var sortedUpdates = updates.ToList();
                // historical reporing handles different priority by saving the information in different timestamp
                sortedUpdates.Sort((left, right) => DateTime.Compare(left.TimestampUtc, right.TimestampUtc));
                // A linked list lets the loops consume updates from the front and resume where
                // they stopped after a package rotation.
                var updatesQueue = new LinkedList<ActivityUpdateContext>(sortedUpdates);

                while (null != updatesQueue.First) {
                    // Finlize current package
                    using (var _ = workingPackage.CreateCriticalSection()) {
                        // The package can be closed by another path (Close, BeforeStartNextPackage
                        // followed by a flush, a faulted chain) while this job was queued. The
                        // rest of the batch is then dropped and not carried into another package.
                        if (workingPackage.IsClosed) {
                            PackageLogger.FlushUpdatesAbort(correlationId, $"Working package is closed - {workingPackage.Id}");
                            return;
                        }
                        // This stays false until every update for this package has been written. A
                        // descriptor left with false shows that a flush was interrupted.
                        workingPackage.Descriptor.CompletedFlush = false;

                        // Package encounters the first write transaction, begin package flush
                        ChangePackageStatus(workingPackage.Descriptor, PackageStatus.Updating);

                        // Updates are sorted by time, so the first one past this package's
                        // EndTimeUTC means all remaining updates belong to a later package. The
                        // queue keeps them for the next outer pass.
                        while (null != updatesQueue.First) {
                            if (updatesQueue.First.Value.TimestampUtc > workingPackage.Descriptor.EndTimeUTC) {
                                // Marking the package makes ShouldClosePackage return true below,
                                // whatever its size or age. That forces a rotation before the
                                // remaining updates are written.
                                workingPackage.MarkForClose();
                                break; //cheking if this update context can be added into the next package in a different phase
                            }

                            ActivityUpdateContext context = updatesQueue.First.Value;
                            updatesQueue.RemoveFirst();
                            foreach (KeyValuePair<string, List<UpdateEntryBase>> table in context.Updates) {
                                // NOTE: Write method always called during a flush routine. Meaning that the completed
                                // flush always can perform device / view consistency correction. In a case when the
                                // table is being modified during this call flush we'll catch the modification either by
                                // flushed update, either by a consistency correction stage.
                                TableWriterBase writer = _writersProvider.CreateWriter(workingPackage.Descriptor.LocalPath
                                                                                      ,table.Key
                                                                                      ,((IZalriVioModeDetectorDetector)CloudDirector.Director).IsOnPremises
                                                                                      ,default(DateTime));

                                foreach (UpdateEntryBase update in table.Value) {
                                    writer.Append(update);
                                    entriesWritten++;
                                }
                                bytesWritten += writer.Flush(context.IsIntervalContext);
                            }
                        }

                        // bytesWritten is declared outside the loop and never reset. After a
                        // rotation, this line adds the running total for the whole call.
                        workingPackage.Descriptor.TotalBytes += bytesWritten;
                        workingPackage.Descriptor.CompletedFlush = true;
                        ChangePackageStatus(workingPackage.Descriptor, PackageStatus.Updating);

                        // Update performance metrics
                        var perfmon = Factory.Perfmon;
                        perfmon.Bytes.Value = bytesWritten;
                        perfmon.BytesPerSec.IncrementBy(bytesWritten);
                        perfmon.Entries.Value = entriesWritten;

                        // Register flush session check-in data
                        OnFlushCompleted(bytesWritten);

                        // Rotation happens inside the old package's critical section. Closing and
                        // creating the next package therefore cannot interleave with another flush
                        // into the old one.
                        if (ShouldClosePackage(workingPackage)) {
                            //Need to create new package in the same chain 
                            log.Info($"Flush ShouldClosePackage returned true on package={workingPackage.Id} of chain={workingPackage.Chain.ChainId}");
                            ClosePackage(workingPackage);
                            OnPackageCreate(workingPackage); // will replace workingPakcage
                            // OnPackageCreate only creates a package when the owner chain is still
                            // current. Otherwise WorkingPackage is unchanged and the next pass
                            // finds it closed and aborts.
                            workingPackage = chain.WorkingPackage;
                        }
                        else {
                            log.Info($"Flush ShouldClosePackage returned false package={workingPackage.Id} of chain={workingPackage.Chain.ChainId}");
                        }
                    }
                }

                // A package whose time window has already passed is rotated even when no size
                // limit was hit. Otherwise a quiet period would leave a stale package open until
                // the next flush.
                if (workingPackage.Descriptor.EndTimeUTC < ZalriVioSession.UtcNow) {
                    ClosePackage(workingPackage);
                    OnPackageCreate(workingPackage);
                }
            }
            finally {
                PackageLogger.UpdatesFlushed(correlationId, flushTimer.ElapsedMilliseconds);
            }
        }

        private bool CheckForNull(ZalriVioPackageChain ownerChain, string correlationId, ZalriVioPackageChain chain, ActivityUpdateContext[] updates, out ZalriVioPackage workingPackage) {
            workingPackage = null;
            if (null == chain) {
                PackageLogger.FlushUpdatesAbort(correlationId, "Current Chain NULL after queue");
                return false;
            }
            // Jobs are tagged with the chain id at Append time. A mismatch means StartNewChain or
            // Close ran in between, and these updates must not land in the new chain.
            if (chain != ownerChain) {
                PackageLogger.FlushUpdatesAbort(correlationId, "Chain was changed");
                return false;
            }
            workingPackage = chain.WorkingPackage;
            if (null == workingPackage) {
                PackageLogger.FlushUpdatesAbort(correlationId, "Working package is null");
                return false;
            }
            // This check runs after the chain checks. A null payload is still rejected before any
            // package state changes.
            if (null == updates) {
                PackageLogger.FlushUpdatesAbort(correlationId, "given payload is empty.");
                return false;
            }
            return true;
        }

        #region Package Storage

        /// <summary>
        /// Validate packages on the storage with new expirtaion conditions
        /// </summary>
        /// <param name="expirationTime">packages expiration time</param>
        public void InvalidatePackageStorage(DateTime expirationTime) {
            _packageStorage.InvalidatePackageStorage(expirationTime);
        }
        /// <summary>
        /// Call back invoked when a flush session was completed.
        /// </summary>
        /// <param name="totalFileDeltaBytes">bytes written by the flush</param>
        private void OnFlushCompleted(long totalFileDeltaBytes) {
            _hrFactory.UpdateSessionCheckinData(totalFileDeltaBytes);
        }

        /// <summary>
        /// Close the package content ).
        /// </summary>
        /// <param name="package">package to close</param>
        private void ClosePackage(ZalriVioPackage package) {
            using (var _ = package.CreateCriticalSection()) {
                if (package.IsClosed) return;

                try {
                    DateTime utcNow = ZalriVioSession.UtcNow;
                    // EndTimeUTC only ever shrinks here. For example, a package planned to end at
                    // 12:10 but closed at 12:04 records 12:04, and OnPackageCreate starts the next
                    // package at that same time.
                    if (utcNow < package.Descriptor.EndTimeUTC)
                        package.Descriptor.EndTimeUTC = utcNow;

                    package.FinalizeWriters(_writersProvider);
                    log.Info($"ClosePackage package={package.Id} of chain={package.Chain.ChainId} got closed");
                }
                catch (FileNotFoundException)
                {
                    log.Error("An error occurred while trying to close a package: package.Id: " + package.Id.ToString()
                        + ";package.Chain.ChainId: " + package.Chain.ChainId.ToString());
                    RemoveFaultChain(package.Chain.ChainId);
                    return;
                }

                // Setting Closed makes ChangePackageStatus enqueue the descriptor for upload.
                ChangePackageStatus(package.Descriptor, ZalriVioPackageDescriptor.STATUS_CLOSED);

                // If we need, release local packages more unused packages
                ReleaseExcessPackages();
            }
            PackageLogger.PackageClosed(package);
        }

        /// <summary>
        /// Release excess packages
        /// </summary>
        private void ReleaseExcessPackages() {
            // The loop runs until usage is at or under the limit. Each pass deletes one package's
            // data, so a single close can remove several packages.
            while (_packageStorage.SizeOnDisk > _packageStorage.MaxSizeOnDisk) {
                // When history is empty, starting a new chain closes the current one. Close adds
                // that chain to _history, so Last() below has an entry to trim.
                if (_history.Count == 0) {
                    // Window for need of new chain is very small, but if we don't start the
                    // new chain we may get into a situation that many packages will be
                    // created without notifying about them
                    StartNewChain(Factory.CreateUpdateContext(_schemaAdapterClient),_schemaAdapterClient.SchemaVersion);
                }
                var last = _history.Last();
                if (null != last) {
                    // This deletes the newest package of the most recently added batch. It repeats
                    // on the same batch until the batch is empty, and then the batch itself is
                    // dropped.
                    ZalriVioPackageDescriptor descriptor = last.Packages.Last();
                    _packageStorage.DeletePackageData(descriptor, CloseTicketReason.TicketReasonFaulted);
                    bool removed = last.Packages.Remove(descriptor);
                    // An emptied batch is removed so that Last() moves on to an older batch on the
                    // next pass.
                    if (last.Packages.Count == 0) {
                        bool removedLast = _history.Remove(last);
                    }
                }
            }
        }

        private void OnPackageCreate(ZalriVioPackage package) {
            ZalriVioPackageChain chain = package.Chain;
            // Rotation needs both the package's chain and a current chain. A package from a chain
            // already closed or replaced gets no successor.
            if (null == chain || _currentChain == null) {
                PackageLogger.OnPackageCreateAbort(package, "Null Chain");
                return;
            }
            if (chain == _currentChain) {
                var newPackage = chain.CreateNewPackage(_schemaAdapterClient.SchemaVersion);
                // The new package starts exactly where the closed one ended, so consecutive
                // packages leave no gap in time coverage.
                newPackage.Descriptor.CreateTimeUTC = package.Descriptor.EndTimeUTC;
                ChangePackageStatus(newPackage.Descriptor, ZalriVioPackageDescriptor.STATUS_ACTIVE);
                PackageLogger.OnPackageCreated(newPackage);
            } else {
                PackageLogger.OnPackageCreateAbort(package, "Chain does not match");
            }
        }

        /// <summary>
        /// Check does the current package reached its bytes limit
        /// </summary>
        /// <param name="package">current package</param>
        /// <returns>true: size or time limit from configuration achieved</returns>
        protected virtual bool ShouldClosePackage(ZalriVioPackage package)
            => package.Descriptor.TotalBytes >= _settings.MaxPacketSizeInBytes
                || package.Descriptor.GetElapsedTime().TotalMinutes >= _settings.MaxPacketTimeInMinutes
                || package.ShouldClose;

        /// <summary>
        /// Calculates package data hash.
        /// </summary>
        /// <param name="file">A file info referring to the response stream</param>
        /// <returns>A computed Base 64 hash</returns>
        private string ComputeDataHash(FileInfo file) {
            using (SHA256CryptoServiceProvider crypt = new SHA256CryptoServiceProvider())
            using (FileStream stream = libSecureStream.SecureStream.OpenReadFileInfo(file)) {
                byte[] hashBytes = crypt.ComputeHash(stream);
                stream.Seek(0, SeekOrigin.Begin);
                return Convert.ToBase64String(hashBytes);
            }
        }

        /// <summary>
        /// Calculates messege signature for data package.
        /// </summary>
        /// <param name="file">A file info referring to the response stream.</param>
        /// <param name="package">Package descriptor instance</param>
        /// <returns></returns>
        private byte[] ComputeMessageMac(FileInfo file, ZalriVioPackageDescriptor package) {
            // Prepare Key - 16 bytes for the session, 16 bytes for the package id
            byte[] key = new byte[32];
            // Key layout: bytes 0 to 15 are the chain id and bytes 16 to 31 are the package id.
            // Each package of each chain therefore gets its own 32-byte HMAC key.
            System.Array.Copy(package.ChainId.ToByteArray(), key, 16);
            System.Array.Copy(package.Id.ToByteArray(), 0, key, 16, 16);
            using (HMACSHA256 hmac = new HMACSHA256(key)) {
                using (FileStream stream = libSecureStream.SecureStream.OpenReadFileInfo(file)) {
                    byte[] hash = hmac.ComputeHash(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    return hash;
                }
            }
        }
        #endregion

        #region Packages Content
        /// <summary>
        /// Set package status
        /// </summary>
        /// <param name="descriptor">package descriptor</param>
        /// <param name="statusCode">new status code</param>
        public virtual void ChangePackageStatus(ZalriVioPackageDescriptor descriptor, int statusCode) {
            // Don't store old states, clean up the package
            descriptor.Status = statusCode;
            // The status is persisted before acting on it, so a restart sees the same state that
            // OnSchemaLoad then handles.
            _packageStorage.UpdatePackageStatus(descriptor);
            switch (descriptor.Status) {
                case ZalriVioPackageDescriptor.STATUS_CLOSED: _packageStorage.Enqueue(descriptor); break;
                // A failed flush leaves partial data that is deleted immediately. The descriptor
                // itself is kept.
                case PackageStatus.FlushFailure:
                    _packageStorage.DeletePackageData(descriptor, CloseTicketReason.TicketReasonGeneric);
                    break;
            }
        }

        /// <summary>
        /// Delete content of the package without deleting package descriptor.
        /// </summary>
        /// <param name="descriptor">package descriptor.</param>
        /// <param name="reason">reason of the delete</param>
        public void DeletePackageData(ZalriVioPackageDescriptor descriptor, CloseTicketReason reason) {
            _packageStorage.DeletePackageData(descriptor, reason);
        }

        #endregion

        /// <summary>
        /// Get package descriptor from the storage without dequeue
        /// </summary>
        /// <returns>package descriptor</returns>
        public ZalriVioPackageDescriptor PeekPackage()
        {
            return _packageStorage.Peek();    
        }
        /// <summary>
        /// Get package descriptors from the storage by chain
        /// </summary>
        /// <returns>package descriptor</returns>
        public ZalriVioPackageDescriptor GetPackageByOrder(ZalriVioPackageDescriptor descriptor, int order)
        {
            try
            {
                if (descriptor == null) return null;
                return _packageStorage.GetPackageByOrder(descriptor.ChainId,order);
            }
            catch (Exception ex)
            {
                log.Error("Unexpected error occurred during Get Previous Package.", ex);
                return null;
            }
        }

        public ZalriVioPackageDescriptor GetPreviousPackage(ZalriVioPackageDescriptor descriptor)
        {
            try
            {
                if (descriptor == null) return null;
                return _packageStorage.GetPackage(descriptor.PreviousId);
            }
            catch (Exception ex)
            {
                log.Error("Unexpected error occurred during Get Previous Package.", ex);
                return null;
            }
        }

        /// <summary>
        /// Check if contains the package with same chainId. check both storage and current chain
        /// </summary>
        /// <param name="chainId">check if contains the chainId</param>
        /// <returns>If it contains <paramref name="chainId"/> returns true; otherwise, false.</returns>
        public bool HasChainId(Guid chainId)
        {
            if (_currentChain != null)
            {
                if (_currentChain.ChainId.CompareTo(chainId) == 0)
                    return true;
            }
            return _packageStorage.HasChainId(chainId);
        }

        /// <summary>
        /// Loads the package manager's history - recalculate files sizes and verify the sanity of the 
        /// files according to package states.
        /// </summary>
        public virtual void OnSchemaLoad() {
            // loaded is set before the work runs, so concurrent or repeated callers return at
            // once. It is cleared again only on failure, which allows a later retry.
            lock (_syncRoot) {
                if (loaded) return;

                // Mark that we're loaded
                loaded = true;
            }
            try {
                string OrgId = Factory.OrganizationId;
                var all = _packageStorage.LoadStorage();
                List<ZalriVioPackageDescriptor> pendingSendPackages = new List<ZalriVioPackageDescriptor>();
                foreach (var descriptor in all.ToList()) {
                    // Packages of another organization are left untouched. The live working
                    // package is skipped so its files are not deleted while in use.
                    if (string.Compare(OrgId, descriptor.OrganizationId.ToString(), true) != 0 ||
                            IsCurrentWorkingPackage(descriptor)) {
                        continue;
                    }
                    switch (descriptor.Status) {
                        // Active or Updating on load means the package was never closed. Its data
                        // is treated as faulted and removed from the upload set.
                        case ZalriVioPackageDescriptor.STATUS_ACTIVE:
                        case PackageStatus.Updating:
                            DeletePackageData(descriptor, CloseTicketReason.TicketReasonFaulted);
                            all.Remove(descriptor);
                            break;
                        case PackageStatus.FlushFailure:
                            DeletePackageData(descriptor, CloseTicketReason.TicketReasonGeneric);
                            bool removeCompleted = all.Remove(descriptor);
                            break;
                        // Closed packages and packages that failed to send are queued again for
                        // upload. They also form the chain history.
                        case ZalriVioPackageDescriptor.STATUS_CLOSED:
                        case PackageStatus.SendFailure://back to newwork
                            _packageStorage.Enqueue(descriptor);
                            pendingSendPackages.Add(descriptor);
                            break;
                    }

                }
                // History is grouped by chain, with packages in creation order. The first package
                // of each chain is what CheckDbVersion tests.
                _history = pendingSendPackages.GroupBy(p => p.ChainId)
                                .Select(group => new PackageBatch() {
                                    ID = group.Key,
                                    Packages = group.OrderBy(p => p.CreateTimeUTC).ToList()
                                }).ToList();
                //Invalidate old chain packages
                foreach (var ChainEntry in _history.ToList()) {
                    var package = ChainEntry.Packages.FirstOrDefault();
                    // A chain with no packages, or whose first package has a different cluster or
                    // DB version, is dropped from history and from storage.
                    if (package == null || !CheckDbVersion(package)) {
                        bool removed = _history.Remove(ChainEntry);
                        _packageStorage.RemoveFaultChain(ChainEntry.ID);
                    }
                }

            } catch (Exception ex) {
                log.Error("Unexpected error occurred during Package Storage Configuration Load.", ex);
                lock (_syncRoot) {
                    // The flag is reset only if it is still set, so the next OnSchemaLoad call
                    // retries the whole load.
                    if (!loaded) return;
                    // Mark that we're not loaded
                    loaded = false;
                }
            }
        }
        /// <summary>
        /// return if the schema and clustername of the descriptor matches to this uploader
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        private bool CheckDbVersion(ZalriVioPackageDescriptor descriptor) {
            SchemaVersion currentSchema = _schemaAdapterClient.SchemaVersion;
            // Both the cluster name and the DB version must be equal. A change to either
            // invalidates the package.
            return (descriptor.ClusterName == currentSchema.ClusterName
                         && descriptor.DBVersion == currentSchema.DBVersion);
        }

        /// <summary>
        /// Remove packages where CreationTimeUtc < expirationTime
        /// </summary>
        /// <param name="expirationTime">package creation time expiration</param>
        public void DeleteExpiredPackages(DateTime expirationTime) {
            if (_currentChain != null) {
                // An expired current chain is closed and moved to history. Storage expiry then
                // applies the same cutoff to stored packages.
                if (_currentChain.CreateTimeUTC < expirationTime) {
                    Close(_currentChain);
                }
            }
            InvalidatePackageStorage(expirationTime);
        }

        /// <summary>
        /// Remove fault package chain 
        /// </summary>
        /// <param name="chainId">fault chainId</param>
        public void RemoveFaultChain(Guid chainId) {
            if (_currentChain != null) {
                // Removing the current chain also closes it and tells the factory, so a
                // replacement chain can be started.
                if (_currentChain.ChainId.CompareTo(chainId) == 0) {
                    Close(_currentChain);
                    Factory.OnCurrentChainFaulted();
                }
            }
            _packageStorage.RemoveFaultChain(chainId);
        }

        /// <summary>
        /// Check does the package id matching to the current working package
        /// </summary>
        /// <param name="descriptor">package to check</param>
        /// <returns>if package id equals to the current working package true; false otherwise</returns>
        private bool IsCurrentWorkingPackage(ZalriVioPackageDescriptor descriptor) {
            if (_currentChain != null) {
                var working = _currentChain.WorkingPackage;
                if (working != null) {
                    if (working.Id == descriptor.Id)
                        return true;
                }
            }
            return false;
        }

        #region ICurrentPackageInfo IMPL

        /// <summary>
        /// Get Current working package descriptor
        /// </summary>
        /// <returns>ZalriVioPacakgeDescriptor type</returns>
        public ZalriVioPackageDescriptor GetCurrentPackageInfo() {
            if (_currentChain != null) {
                var working = _currentChain.WorkingPackage;
                if (working != null) {
                    return working.Descriptor;
                }
            }
            // When no package is being written, an empty descriptor is returned instead of null.
            return new ZalriVioPackageDescriptor() { };
        }
        #endregion

        #region ICurrentChainInfo IMPL

        /// <summary>
        /// Get Current chain info
        /// </summary>
        /// <returns>an empty info when no working chain was found</returns>
        public CurrentChainInfo GetCurrentChainInfo() {
            var result = new CurrentChainInfo();
            var current = _currentChain;
            if (current != null) {
                result.ChainId = current.ChainId;
                result.CreateTimeUTC = current.CreateTimeUTC;
                result.PackagesCount = current.GetPackageCount();
            }
            return result;
        }

        #endregion

        #region IPackageStorageInfo IMPL

        public PackageStorageInfo GetPackageStorageInfo() {
            if (_packageStorage == null) {
                return new PackageStorageInfo();
            } else {
                return _packageStorage.GetPackageStorageInfo();
            }

        }

        #endregion

        public bool IsServerMoreRecent(UploaderInfo uploaderInfo){
            log.DebugFormat("Package Manager : Enter Is Server More Recent Start method.");
            ZalriVioPackageChain currentChain = _currentChain;
            // With no current chain, the server is always treated as more recent.
            if (currentChain == null)
            {
                return true;
            }
            else
            {
                Guid guidNumber = uploaderInfo.LastChainId;
                // The server already knows this chain. Otherwise its last activity is compared
                // with the time this chain was created.
                if (guidNumber.CompareTo(currentChain.ChainId) == 0)
                {
                    return false;
                }
                else
                {
                   
                    return uploaderInfo.LastActivityTime > currentChain.CreateTimeUTC;
                }
            }

        }
        public Job Append(string correlationId, params ActivityUpdateContext[] updates) {
            // Without a chain, nothing is queued and null is returned. Callers must handle a null
            // Job.
            if (_currentChain == null) {
                PackageLogger.FlushUpdatesAbort(correlationId, "Current chain is null while appending the context");
                return null;
            }
            var chain = _currentChain;
            // The chain is captured here and passed to the job, so FlushUpdates can tell whether
            // the chain changed before the job ran.
            return _runspace.Create(() => FlushUpdates(updates, chain, correlationId), chain.ChainId).Begin();
        }

        public void BeforeStartNextPackage()
        {
            var chain = _currentChain;
            if (chain == null)
                return;
            var work = chain.WorkingPackage;
            if (work == null)
                return;
            // Marking happens under the package's critical section, so it cannot interleave with a
            // flush. The next flush then closes the package and rotates to a new one.
            using (var _ = work.CreateCriticalSection())
            {
                work.MarkForClose();
            }
        }
    }
}
