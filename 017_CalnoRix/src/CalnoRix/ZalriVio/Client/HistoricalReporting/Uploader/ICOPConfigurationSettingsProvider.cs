/*
 * One parameterless operation that loads configuration settings. IHistoricalReportingFactory
 * inherits it, so the load can be started through the factory.
 */
using Castle.Core.Logging;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MVP.Common.Models.UpdatableConfig;
using CalnoRix.ZalriVio.Client.MVP.Controllers.RDViewer;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Enterprise.Exceptions;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public interface ICOPConfigurationSettingsProvider
    {
        /// <summary>
        /// Returns nothing, so the loaded settings stay inside the implementation.
        /// </summary>
        void LoadCopSpecificConfigurationSettings();
    }
}
