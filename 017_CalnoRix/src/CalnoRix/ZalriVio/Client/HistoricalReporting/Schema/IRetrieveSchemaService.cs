/*
 * Schema retrieval set up through get/set properties: uploader service, uploader info, database
 * connection name and identifier. The call itself then takes only a SchemaVersion.
 */
using log4net;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public interface IRetrieveSchemaService
    {
        IUploaderService HRUploaderService { get; set; }
        UploaderInfo Info { get; set; }
        string DBConnectionName { get; set; }
        Calnorix.ZalriVio.Master.Client.Identifier Identifier { get; set; }

        /// <summary>
        /// The only argument is the version, so assign the properties above before calling.
        /// </summary>
        ZalriVioActivitySchemaDescriptor RetrieveSchema(SchemaVersion schemaVersion);
    }
}
