/*
 * Two contracts that update cache activity settings from a schema. They differ only in the adapter
 * they read: ISchemaAdapterClient for streaming, and IActivitySchemaAdapter for the other one.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Uploader;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;
using LinqExtensions = CalnoRix.Client.Common.Extensions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public interface IStreamingUpdateSettingsAccordingToSchema
    {
        /// <summary>
        /// Returns void, so any effect shows up through the objects passed in or other state.
        /// isMonitor is passed as a flag.
        /// </summary>
        void UpdateSettingsAccordingToSchema(ISchemaAdapterClient schemAdapter, ICacheActivitySettings settings, bool isMonitor);
    }

    public interface IUpdateSettingsAccordingToSchema
    {
        void UpdateSettingsAccordingToSchema(IActivitySchemaAdapter schemAdapter, ICacheActivitySettings settings, bool isMonitor);
    }
}
