/*
 * WCF contract with one operation that returns CurrentChainInfo.
 */
using System.ServiceModel;
using Castle.Core.Logging;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Scheduling;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;
using CalnoRix.GroupRules;
using CalnoRix.GroupRules.Messages;
using CalnoRix.GroupRules.Messages.Impl;
using LinqExtensions = CalnoRix.Client.Common.Extensions;
using CalnoRix.ZalriVio.Client.WcfMonitor.Models;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.MasterService.Contracts;
using ZalriVio.ConfigurationModels.Enums;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Client.Interfaces.CommonInfo;
using Keys = CalnoRix.GroupRules.Keys;
using Polly;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    /// <summary>
    /// ServiceContract marks this interface as a WCF service. IPacketManager inherits it, so a
    /// packet manager can answer this query.
    /// </summary>
    [ServiceContract]
    public interface ICurrentChainInfo
    {
        /// <summary>
        /// This is request-reply by default, so the caller waits, and CurrentChainInfo must be
        /// serializable by WCF.
        /// </summary>
        [OperationContract]
        CurrentChainInfo GetCurrentChainInfo();
    }
}
