/*
 * WCF contract that returns the current package descriptor. IPacketManager inherits it.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Uploader;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    [ServiceContract]
    public interface ICurrentPackageInfo
    {
        [OperationContract]
        ZalriVioPackageDescriptor GetCurrentPackageInfo();
    }
}
