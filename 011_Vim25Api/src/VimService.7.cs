namespace Vim25Api {

    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public event EnableFeatureCompletedEventHandler EnableFeatureCompleted;

        /// <remarks/>
        public event DisableFeatureCompletedEventHandler DisableFeatureCompleted;

        /// <remarks/>
        public event ConfigureLicenseSourceCompletedEventHandler ConfigureLicenseSourceCompleted;

        /// <remarks/>
        public event UpdateLicenseCompletedEventHandler UpdateLicenseCompleted;

        /// <remarks/>
        public event AddLicenseCompletedEventHandler AddLicenseCompleted;

        /// <remarks/>
        public event RemoveLicenseCompletedEventHandler RemoveLicenseCompleted;

        /// <remarks/>
        public event DecodeLicenseCompletedEventHandler DecodeLicenseCompleted;

        /// <remarks/>
        public event UpdateLicenseLabelCompletedEventHandler UpdateLicenseLabelCompleted;

        /// <remarks/>
        public event RemoveLicenseLabelCompletedEventHandler RemoveLicenseLabelCompleted;

        /// <remarks/>
        public event ReloadCompletedEventHandler ReloadCompleted;

        /// <remarks/>
        public event Rename_TaskCompletedEventHandler Rename_TaskCompleted;

        /// <remarks/>
        public event Destroy_TaskCompletedEventHandler Destroy_TaskCompleted;

        /// <remarks/>
        public event DestroyNetworkCompletedEventHandler DestroyNetworkCompleted;

        /// <remarks/>
        public event ValidateHostCompletedEventHandler ValidateHostCompleted;

        /// <remarks/>
        public event ParseDescriptorCompletedEventHandler ParseDescriptorCompleted;

        /// <remarks/>
        public event CreateImportSpecCompletedEventHandler CreateImportSpecCompleted;

        /// <remarks/>
        public event CreateDescriptorCompletedEventHandler CreateDescriptorCompleted;

        /// <remarks/>
        public event QueryPerfProviderSummaryCompletedEventHandler QueryPerfProviderSummaryCompleted;

        /// <remarks/>
        public event QueryAvailablePerfMetricCompletedEventHandler QueryAvailablePerfMetricCompleted;

        /// <remarks/>
        public event QueryPerfCounterCompletedEventHandler QueryPerfCounterCompleted;

        /// <remarks/>
        public event QueryPerfCounterByLevelCompletedEventHandler QueryPerfCounterByLevelCompleted;

        /// <remarks/>
        public event QueryPerfCompletedEventHandler QueryPerfCompleted;

        /// <remarks/>
        public event QueryPerfCompositeCompletedEventHandler QueryPerfCompositeCompleted;

        /// <remarks/>
        public event CreatePerfIntervalCompletedEventHandler CreatePerfIntervalCompleted;

        /// <remarks/>
        public event RemovePerfIntervalCompletedEventHandler RemovePerfIntervalCompleted;

        /// <remarks/>
        public event UpdatePerfIntervalCompletedEventHandler UpdatePerfIntervalCompleted;

        /// <remarks/>
        public event UpdateCounterLevelMappingCompletedEventHandler UpdateCounterLevelMappingCompleted;

        /// <remarks/>
        public event ResetCounterLevelMappingCompletedEventHandler ResetCounterLevelMappingCompleted;
    }
} // namespace Vim25Api
