/*
 * Disposable service that retrieves a schema descriptor from three strings: monitor version,
 * organization id and JWT.
 */
using log4net;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public interface IRetrieveSchemaDockerService : IDisposable
        {
            /// <summary>
            /// Returns a ZalriVioSchemaDescriptor, not the ZalriVioActivitySchemaDescriptor that
            /// IActivityOnlineSchemaProvider returns for the same arguments. Dispose the service
            /// when finished.
            /// </summary>
            ZalriVioSchemaDescriptor RetrieveSchema(string monitorVersion, string orgId, string jwt);
        }
}
