/*
 * Declares a WCF service contract with a single operation, which takes no arguments and returns a
 * folder path as a plain string.
 */
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.ClusterUploader
{
    [ServiceContract()]
    public interface IPrivateCloudUploaderService
    {
        [OperationContract()]
        string GetBackupAndZipFolderPath();
    }
}
