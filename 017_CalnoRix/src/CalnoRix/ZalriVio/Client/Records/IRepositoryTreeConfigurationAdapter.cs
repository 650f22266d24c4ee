/*
 * Loads the tree configuration and reacts to two kinds of configuration update events through
 * overloads. It applies auto-connect and synchronization settings to repository records, and can
 * reset auto-connect.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.Records
{
    public interface IRepositoryTreeConfigurationAdapter
    {
        void Load();
        void OnConfigurationUpdate(ConfigurationUpdateEventsArgs e);

        void OnConfigurationUpdate(FolderTreeUpdatedEventArgs e);

        List<paRepositoryRecord> UpdateAutoConnect(IEnumerable<paRepositoryRecord> records, AutoConnectState value);
        /// <summary>
        /// The only async member of this adapter.
        /// </summary>
        Task UpdateEnableSynchronization(paRepositoryRecord record, bool enableSynchronizationValue);
        List<paRepositoryRecord> ResetAutoConnect();
    }
}
