/*
 * WCF contract whose single operation, named UploaderInfo, returns an UploaderInfo.
 * IHRUploaderManagement inherits it.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    [ServiceContract]
    public interface IUploaderInfo
    {
        [OperationContract]
        UploaderInfo UploaderInfo();
    }
}
