/*
 * Provides the activity schema descriptor and a reset. It has the same two operations as
 * ISchemaProvider, but it returns ZalriVioActivitySchemaDescriptor and is not IDisposable.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using Polly;
using ZalriVio.ConfigurationModels.Enums;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.Crypto;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.Enterprise.Exceptions;
using CalnoRix.Security.Sessions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    public interface IZalriVioSchemaProvider
    {
        void ResetSchema();
        ZalriVioActivitySchemaDescriptor GetSchema();
    }
}
