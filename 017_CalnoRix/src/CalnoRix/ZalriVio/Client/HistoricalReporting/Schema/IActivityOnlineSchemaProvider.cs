/*
 * Fetches an activity schema descriptor online using three strings: monitor version, organization
 * id and a JWT.
 */
using log4net;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using Calnorix.ZalriVio.Master.Client;
using ZalriVio.ConfigurationModels.Enums;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;
using LinqExtensions = CalnoRix.Client.Common.Extensions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public interface IActivityOnlineSchemaProvider
    {
        /// <summary>
        /// The organization id is a string here, while ISchemaRequestParamsProvider exposes OrgId
        /// as a Guid, so callers must convert it.
        /// </summary>
        ZalriVioActivitySchemaDescriptor GetSchema(string monitorVersion, string orgId, string jwt);
    }
}
