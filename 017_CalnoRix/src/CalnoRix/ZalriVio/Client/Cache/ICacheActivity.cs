using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// An activity that collects the records' changes into packages and hands them to the
    /// historical reporting uploader.
    /// </summary>
    public interface ICacheActivity
    {
        IHRUploadManagementBase HRUploaderManagement { get; }

        bool IsCurrentChainFaultedRestart { get; set; }

        bool Started { get; }

        IPacketManager PacketManager { get; }

        IUpdateSettingsAccordingToSchema SettingsUpdater { get; set; }

        void ResetAbort();

        void SetAbort();

        UploaderInfo GetUploaderInfo();

        void Start();

        void EnterRedundancyMode();

        void ExitRedundancyMode();

        void Restart();

        void InvalidateChains(out bool currentChainFaulted);

        void OnSchemaLoad();

        void UpdateSettingsAccordingToSchema(ActivitySchemaAdapterClient schemaAdapterClient, bool isMonitor);

        void OnSessionCreated(ZalriVioSession session);

        void Detach(ZalriVioSession current);
    }
}
