/*
 * WCF contract for import tracking. StartImport returns a string import ID, which EndImport,
 * GetImportInfo and RegenerateManifest take back as importID. The Redshift benchmark pair is
 * linked by the Int64 ID that BeginRedshiftBenchmark returns and EndRedshiftBenchmark receives.
 */
using System;
using System.ServiceModel;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Uploader
{
    [ServiceContract()]
    public interface IImportSyncService
    {
        [OperationContract()]
        string StartImport(string clusterName,string type);
        [OperationContract()]
        void EndImport(string importID);
        [OperationContract()]
        Int64 BeginRedshiftBenchmark(string tag);
        [OperationContract()]
        void EndRedshiftBenchmark(Int64 id);
        [OperationContract()]
        string GetImportInfo(string importID);
        [OperationContract()]
        void RegenerateManifest(string importID, string clusterName, string type);
        [OperationContract()]
        void MarkCorruptedChain(string corruptedTicketID, string message, bool regenerateManifest, string clusterName, string type);
    }
}
