/*
 * Offers start and stop calls plus an asynchronous, cancellable step that processes one
 * AzureDataType.
 */
using AzureCloud.API.Models;
using CsvHelper;
using System.Threading;
using System.Threading.Tasks;

namespace App
{
    internal interface IDataProcessor
    {
        void Start();
        void Stop();
        Task ProcessDataType(AzureCloud.API.Models.AzureDataType dataType, CancellationToken cancellationToken);
    }
}
