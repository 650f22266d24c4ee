/*
 * Central contract for historical reporting. It creates package descriptors and update contexts,
 * closes packages, wraps streams for upload, encryption and decryption, and reports monitor status
 * and errors. It combines ICloudServicesConsumer, ICOPConfigurationSettingsProvider and
 * IActivityTyped. It also exposes the packet manager, uploader management, statistics and
 * performance counters, so other components reach them through it. A session is started with
 * StartActivitySession, and RefreshSettings and Detach act on it afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using log4net;
using Newtonsoft.Json;
using CalnoRix.Crypto;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.CommonInfo;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.Security.Sessions;
using CalnoRix.Enterprise.Exceptions;
using CalnoRix.ZalriVio.Client.WcfMonitor.Models;
using CalnoRix.Threading;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IHistoricalReportingFactory : ICloudServicesConsumer, ICOPConfigurationSettingsProvider, IActivityTyped
    {
        IZalriVioActivityCachePerformance Perfmon { get; }
        string OrganizationId { get; }

        UploaderStatus UploaderSummary { get; }
        IOrganizationEncryptor OrgEnc { get; }
        /// <summary>
        /// Both optional arguments default to null, so a call with only the activity kind passes no
        /// previous package and no explicit schema version.
        /// </summary>
        ZalriVioPackageDescriptor NewPackageDescriptor(ActivityTypes activityKind, ZalriVioPackageDescriptor previousPackage = null, SchemaVersion schemaVersion = null);
        void OnPackageDescriptorCommitProperties(ZalriVioPackageDescriptor descriptor);
        /// <summary>
        /// The count is a long, so byte totals above the int range fit.
        /// </summary>
        void UpdateSessionCheckinData(long commitedBytes);
        bool IsIOPOnprem { get;  }
        ActivityUpdateContext CreateUpdateContext(IActivitySchemaAdapter schemaAdapter);
        bool IsMaster { get; }
        void RefreshSettings();
        void Detach();
        void StartActivitySession(ZalriVioSession session);
        
        UploaderInfo GetUploaderState();
        void OnCurrentChainFaulted();
        bool IsInUploadSchedule();
        string GetScheduleDisplayName();
        /// <summary>
        /// Returns a wrapper around the given stream. Write through the returned stream, not the
        /// original.
        /// </summary>
        Stream CreateUploadStream(Stream stream);
        CloseTicketResponse ClosePackage(ZalriVioPackageDescriptor packageDescriptor, CloseTicketReason reason);
        UploaderSettingsModel GetUploaderSettings();
        void ForceLog(string msg, EventLogEntryType elType, int eventId);
        void SetSettingsUpdaterAccordingToSchema(IUpdateSettingsAccordingToSchema settingsUpdater);
        /// <summary>
        /// By default the report is not written to the event log, with event id 1101 and entry type
        /// Error. Pass reportToEventLog true to change the first of these.
        /// </summary>
        void ReportMonitorStatus(eErrorStatus status, string title, string description, ErrorLevel level, bool reportToEventLog = false, int eventId = 1101, EventLogEntryType elType = EventLogEntryType.Error);

        void ResetErrorStatus();

        /// <summary>
        /// Encryption and decryption are offered as stream wrappers, and Decrypt also works on a
        /// byte array. There is no byte-array encrypt counterpart here.
        /// </summary>
        Stream GetEncryptoCryptoStream(Stream stream);
        Stream GetDecryptoCryptoStream(Stream stream);

        byte[] Decrypt(byte[] data);

        /// <summary>
        /// Returns a bool and passes a reason string out, so a caller can log why an upload was not
        /// made.
        /// </summary>
        bool ShouldUpload(ActivityTypes activityType, out string reason);
        int GetNumOfTicketsPerHour();
        UploaderStats Stats { get; }
        IPacketManager PacketManager { get; }
        HRUploadManagement HRUploaderManagement { get; }
        void UpdateLatestOrgUploadTime(DateTime uploadSummaryLastUploadTime);
    }
}
