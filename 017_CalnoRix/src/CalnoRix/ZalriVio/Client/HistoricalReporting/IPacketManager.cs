/*
 * Manages the package chains behind activity uploads. It appends update contexts as Jobs, starts
 * new chains, peeks at packages and changes their status, and deletes package data or expired
 * packages. It also invalidates chains and removes faulted ones. It inherits three WCF contracts,
 * for current package info, current chain info and storage info, so one object serves all three
 * queries. It exposes its schema adapter client, current chain and owning factory.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Uploader.Exceptions;
using CalnoRix.ZalriVio.Uploader.Utils;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;
using CalnoRix.Security.Sessions;
using CalnoRix.Threading;
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using PropertyChanged;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IPacketManager : ICurrentPackageInfo, ICurrentChainInfo, IPackageStorageInfo
    {
        ActivitySchemaAdapterClient SchemaAdapter { get; }
        ZalriVioPackageChain CurrentChain { get; }
        IHistoricalReportingFactory Factory { get; }
        /// <summary>
        /// The state is passed as a plain int, not an enum.
        /// </summary>
        void ChangePackageStatus(ZalriVioPackageDescriptor descriptor, int state);
        void RemoveFaultChain(Guid chainId);
        ZalriVioPackageDescriptor PeekPackage();
        void DeletePackageData(ZalriVioPackageDescriptor packageDescriptor, CloseTicketReason success);
        /// <summary>
        /// The out flag reports whether the current chain was among those invalidated.
        /// </summary>
        void InvalidateChains(out bool currentChainFaulted);
        void OnSchemaLoad();
        /// <summary>
        /// Two Append overloads. This one takes no timestamp, and the next takes an explicit
        /// DateTime. Both take an array of contexts and return a Job.
        /// </summary>
        Job Append(string orgId, ActivityUpdateContext[] activityUpdateContexts);
        Job Append(string orgId, DateTime timestamp, ActivityUpdateContext[] activityUpdateContexts);
        bool HasChainId(Guid lastChainId);
        ZalriVioPackageDescriptor GetPackageByOrder(ZalriVioPackageDescriptor descriptor, int order);
        bool IsServerMoreRecent(UploaderInfo info);
        /// <summary>
        /// Expiry is judged against the last activity time passed in.
        /// </summary>
        void DeleteExpiredPackages(DateTime lastActivityTime);
        void StartNewChain(ActivityUpdateContext context, SchemaVersion schemaVersion);
        void Close();
        void BeforeStartNextPackage();
    }
}
