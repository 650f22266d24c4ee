/*
 * Two notification hooks, one for when a schema is refreshed and one for when a schema is loaded.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Crypto;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public interface ISchemaRefresheManager
    {
        /// <summary>
        /// Takes no arguments, so the new schema is not handed over with the notification.
        /// </summary>
        void OnSchemaRefreshed();
        void OnSchemaLoad();
    }
}
