/*
 * Contract for uploader management: connection status, last-upload summary, database friendly
 * name, a cloud flag and uploader info. It also covers service descriptor init, stop, dispose and
 * a connection check. It inherits ICloudServicesConsumer and the WCF IUploaderInfo contract. The
 * same file declares IUploaderDriver, a WCF contract whose one operation returns the current
 * package descriptor.
 */
using log4net;
using log4net.Util;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.CommonInfo;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor.Models;
using CalnoRix.ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio.Configuration.Common.WcfBinding;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.MasterService.Contracts.FolderTreeSync;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Util;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using System.Collections.Concurrent;
using Calnorix.ZalriVio.Master.Client;
using Identifier = Calnorix.ZalriVio.Master.Client.Identifier;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public interface IHRUploaderManagement : ICloudServicesConsumer, IUploaderInfo
    {
        HRUploaderServiceConnectionStatus Status { get; }
        UploaderStatus UploaderSummary { get; }
        string DBFriendlyName { get; }
        bool IsCloudService { get; }
        UploaderInfo Info { get; }
        void BeginInitServiceDescriptor(ZalriVioSession session);
        void Stop();
        /// <summary>
        /// Dispose is declared directly rather than inherited from IDisposable, so a using
        /// statement does not accept this interface type.
        /// </summary>
        void Dispose();
        /// <summary>
        /// Checks a service passed in by the caller. It returns a bool and passes an error string
        /// out.
        /// </summary>
        bool CheckConnection(IUploaderService givenConnection, out string err);
    }

    [ServiceContract]
    public interface IUploaderDriver
    {
        [OperationContract]
        ZalriVioPackageDescriptor GetCurrentPackage();
    }
}
