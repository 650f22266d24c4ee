/*
 * Contract for the upload routine. It runs on an HRUploderState, takes an uploader service, can be
 * aborted, closes packages and reads a package's schema version. It reports progress and failures
 * through events.
 */
using System;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    public interface IHRUploder
    {
        void RunUploadRoutine(HRUploderState state);
        void ApplyService(IUploaderService uploaderService);
        void AbortRoutine(bool val);

        /// <summary>
        /// Closing needs the descriptor, master identifier, database friendly name, cluster name,
        /// schema version and reason all in one call.
        /// </summary>
        CloseTicketResponse ClosePackage(ZalriVioPackageDescriptor packageDescriptor,CalnoRix.ZalriVio.MasterService.Contracts.MasterIdentifier identifier, string dbFriendlyName, string clusterName, SchemaVersion version, CloseTicketReason reason);


        SchemaVersion GetPackageSchemaVersion(ZalriVioPackageDescriptor packageDescriptor);

        /// <summary>
        /// Each event except StorageAccessDenied uses EventHandler&lt;T&gt; with its own args type.
        /// StorageAccessDenied carries only plain EventArgs.
        /// </summary>
        event EventHandler<ChangePackageStatusEventArgs> ChangePackageStatus;
        event EventHandler<AfterCreateTicketResponseEventAgs> AfterCreateTicketResponse;
        event EventHandler<AfterUploadPackageFragmentReponseEventArgs> AfterUploadPackageFragmentReponse;
        event EventHandler<AfterResumeResponseEventArgs> AfterResumeResponse;
        event EventHandler<SwitchToOfflineEventArgs> SwitchToOffline;
        event EventHandler<FileNotFoundEventArgs> FileNotFound;
        event EventHandler StorageAccessDenied;

        bool InProgress();
        void ReportUponError(System.Exception exception, string v1, bool v2);
    }
}
