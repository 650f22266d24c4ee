/*
 * Mirrors the uploader connection state and schedule name into a shared UploaderStatus summary.
 * Setting Status immediately refreshes the summary's connected flag and schedule display name from
 * the factory. UpdateUploaderLastUploadStatus does the same and also copies the last upload result
 * and time from another summary. Both updates do nothing when the summary given at construction is
 * null. The summary object is changed in place, so every holder of that instance sees the changes.
 */
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Lib;
using CalnoRix.ZalriVio.Client.Converters;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor.Service;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class UploaderStatusUpdater : IUploaderStatusUpdater
    {
        protected IHistoricalReportingFactory _factory;

        private HRUploaderServiceConnectionStatus _status;

        private UploaderStatus _uploaderSummary;

        public UploaderStatusUpdater(IHistoricalReportingFactory factory, UploaderStatus uploaderSummary)
        {
            _factory = factory;
            _uploaderSummary = uploaderSummary;
        }

        public HRUploaderServiceConnectionStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                UpdateUploaderConnectivityStatus();
            }
        }

        public UploaderStatus UploaderSummary
        {
            get { return _uploaderSummary; }
        }

        /// <summary>
        /// The argument must be non-null whenever the stored summary exists, and only its
        /// LastUploadSucceeded and LastUploadUTC are copied.
        /// </summary>
        public void UpdateUploaderLastUploadStatus(UploaderStatus uploaderSummary)
        {
            if (_uploaderSummary == null)
            {
                return;
            }

            _uploaderSummary.LastUploadSucceeded = uploaderSummary.LastUploadSucceeded;
            _uploaderSummary.LastUploadUTC = uploaderSummary.LastUploadUTC;
            _uploaderSummary.UploaderConnected = Status == HRUploaderServiceConnectionStatus.Connected;
            _uploaderSummary.ScheduleDisplayName = _factory.GetScheduleDisplayName();
        }

        public void UpdateUploaderConnectivityStatus()
        {
            if (_uploaderSummary == null)
            {
                return;
            }

            // The flag is true only for Connected; any other value, including the default, reports
            // false.
            _uploaderSummary.UploaderConnected = Status == HRUploaderServiceConnectionStatus.Connected;
            _uploaderSummary.ScheduleDisplayName = _factory.GetScheduleDisplayName();
        }
    }
}
