/*
 * Persistent store of package descriptors. It supports enqueue and peek, lookup by id or by chain
 * and order, status updates, data deletion, and loading or unloading the whole store. Current and
 * maximum size on disk are reported as longs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.Serialization.Formatters.Binary;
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
using CalnoRix.Enterprise.Exceptions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IPackageStorage
    {
        long MaxSizeOnDisk { get; }
        long SizeOnDisk { get; }
        /// <summary>
        /// The close reason is passed in alongside the descriptor whose data is deleted.
        /// </summary>
        void DeletePackageData(ZalriVioPackageDescriptor descriptor, CloseTicketReason reason);
        void Enqueue(ZalriVioPackageDescriptor descriptor);
        ZalriVioPackageDescriptor GetPackage(Guid packageId);
        /// <summary>
        /// Addresses a package by its chain Guid and an int order. The pair, not the order alone,
        /// identifies the package.
        /// </summary>
        ZalriVioPackageDescriptor GetPackageByOrder(Guid chainId, int order);
        List<ZalriVioPackageDescriptor> LoadStorage();
        ZalriVioPackageDescriptor Peek();
        void Unload();
        void UpdatePackageStatus(ZalriVioPackageDescriptor descriptor);
        PackageStorageInfo GetPackageStorageInfo();
        bool HasChainId(Guid chainId);
    }
}
