/*
 * Uploads a read-only collection of records asynchronously, with cancellation through a token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal interface IRecordUploader
    {
        Task UploadRecordsAsync(IReadOnlyCollection<ZalriVioRecordData> records, CancellationToken cancellationToken);
    }
}
