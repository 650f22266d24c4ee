/*
 * Exposes one FolderSyncSettings object to its consumers.
 */
using System.Collections.Concurrent;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Models;
using CalnoRix.ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.DataMergingService;
using CalnoRix.ZalriVio.MasterService.Contracts.Datasets;
using CalnoRix.ZalriVio.MasterService.Contracts.FolderTreeSync;
using CalnoRix.ZalriVio.Monitor.DataMerging.FileProcessors.FolderTreeSync.ExtensionInteraction;
using CalnoRix.ZalriVio.Util;
using CalnoRix.GroupRules;

namespace CalnoRix.ZalriVio.Client.Folders.Interfaces
{
    public interface IExtensionSyncSettingsConfiguration
    {
        /// <summary>
        /// Get-only here, so a caller cannot replace the settings through this interface. Whether
        /// each read returns the same object or a new one depends on the implementing class.
        /// </summary>
        FolderSyncSettings FolderSyncSettings { get; }
    }
}
