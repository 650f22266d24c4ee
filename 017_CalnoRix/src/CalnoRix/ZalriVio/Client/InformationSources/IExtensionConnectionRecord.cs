/*
 * Contract for a connection record to an extension, covering its identity, state and error with
 * change events, timestamps, attempt counting, and building or applying connection settings.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Hypervisors;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public interface IExtensionConnectionRecord
    {
        string EntityName { get; }
        string ID { get; }
        System.Guid oGuid { get; }
        bool IsVolatile { get; }
        ExtensionConnectionState State { get; }
        
        string CurrentInfoSourceName { get; }
        ConnectionType ConnectionType { get; set; }
        paRepositoryRecord Connection { get; }

        System.DateTime LastUpdateTimestamp { get; set; }
        int ObjectId { get; }
        string ConnectionError { get; set; }
        bool IsConnected { get; set; }
        /// <summary>
        /// Both events use plain EventHandler, so subscribers get no state or error payload and
        /// must read State or ConnectionError themselves.
        /// </summary>
        event System.EventHandler ConnectionErrorChanged;
        event System.EventHandler StateChanged;
        System.DateTime LastTimeStateChnged { get; }
        eItemType RepoType { get; }

        bool HadConnectAttempts { get; }

        void IncrementConnectionAttempts();
        /// <summary>
        /// error, informationSourceName and informationSource are optional and default to null, so
        /// a call may pass only the state.
        /// </summary>
        void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, System.Guid? informationSource = null);

        void SetvSanStatus(System.Collections.Generic.List<paRepositoryRecord> vsans, string errorMsg, string clusterName);
        
        System.Collections.Generic.List<IExtensionViaSettings> GetConnectionAlternatives();
        VMConnectionSettings CreateConnectionSpec();
        void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings);
    }
}
