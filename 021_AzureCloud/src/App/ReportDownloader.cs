/*
 * Downloads an Azure cost details report into a folder under a base path, or reuses a folder
 * created within the last day. PostRequest first looks for such a recent folder. If none exists,
 * it asks the management client to start report generation and waits the advised retry period plus
 * padding. It then fetches the operation results, downloads every manifest blob in parallel and
 * writes each one to a numbered CSV file. DeleteResource removes folders older than the same
 * one-day window. Both age checks count back from timestamps.StartTime, which also names the new
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using log4net;
using AzureCloud.API.Models.Costs;

namespace App {
    class ReportDownloader: IRequestSender {
        private const int RetryDelayPaddingSeconds = 2;
        /// <summary>
        /// 1440 minutes, one day, shared by the reuse check and the cleanup check.
        /// </summary>
        private const int ReportMaxAgeMinutes = 60 * 24;
        private static readonly ILog Log = LogManager.GetLogger(typeof(ReportDownloader));
        private IAzureManagementClient managementClient;
        private ITimestamps timestamps;
        public ReportDownloader(IAzureManagementClient managementClient, ITimestamps timestamps) {
            this.managementClient = managementClient;
            this.timestamps = timestamps;
        }
        public async Task<string> PostRequest ( string basePath, AuthenticationHeaderValue authHeader, ReportRequest query, CancellationToken cancelToken ) {
            string existingDirectory = GetLatestReportDirectory ( basePath );
            // An empty string is the "nothing recent" signal from GetLatestReportDirectory, so a
            // new report is generated only in that case.
            if ( existingDirectory != string.Empty ) {
                return existingDirectory;
            }
            HttpContent[] contents = await FetchReportBlobsAsync ( authHeader, query, cancelToken );
            return await SaveReportFilesAsync ( basePath, contents );
        }
        public void DeleteResource ( string basePath ) {
            // Both age comparisons are strict, so a folder created exactly at the cutoff is
            // neither deleted here nor reused.
            DateTimeOffset cutoff = timestamps.StartTime - TimeSpan.FromMinutes ( ReportMaxAgeMinutes );
            // ToList fixes the list before any deletion starts. Each failed delete is logged and
            // skipped so the remaining folders are still processed.
            Directory.GetDirectories ( basePath ).Select ( path => new DirectoryInfo ( path ) ).Where ( d => d.CreationTimeUtc < cutoff ).Select ( directory => directory.FullName ).ToList ().ForEach ( path => {
                try {
                    Directory.Delete ( path, true );
                } catch ( Exception ex ) {
                    Log.Error ( "An error occurred while deleting the directory (" + path + "): " + ex.Message, ex );
                }
            } );
        }
        private string GetLatestReportDirectory ( string basePath ) {
            DateTimeOffset cutoff = timestamps.StartTime - TimeSpan.FromMinutes ( ReportMaxAgeMinutes );
            IEnumerable<DirectoryInfo> recentDirectories = Directory.GetDirectories ( basePath ).Select ( path => new DirectoryInfo ( path ) ).Where ( d => d.CreationTimeUtc > cutoff );
            // The newest qualifying folder wins when several fall inside the window.
            return recentDirectories.OrderByDescending ( d => d.CreationTimeUtc ).FirstOrDefault ()?.FullName ?? string.Empty;
        }
        private async Task<HttpContent[]> FetchReportBlobsAsync ( AuthenticationHeaderValue authHeader, ReportRequest query, CancellationToken cancelToken ) {
            var (location, retryAfter) = await StartCostReportAsync ( authHeader, query, cancelToken );
            // RetryAfter is treated as seconds. For example, 30 gives a 32000 ms wait, and
            // cancelling the token aborts it. The results are then requested once.
            await Task.Delay ( ( retryAfter + RetryDelayPaddingSeconds ) * 1000, cancelToken );
            CostDetailsOperationResultsAzureResponse results = await managementClient.GetCostDetailsOperationResults ( location, authHeader, new ListOptions ( query ), cancelToken );
            using ( HttpClient client = new HttpClient () ) {
                // Task.WhenAll keeps manifest order, so index i in the array matches blob i. Any
                // failed download makes the whole await throw.
                return await Task.WhenAll ( results.Manifest.Blobs.Select ( blob => GetBlobContentAsync ( client, blob.BlobLink ) ) );
            }
        }
        private async Task<string> SaveReportFilesAsync ( string basePath, HttpContent[] contents ) {
            // The name has second precision, so runs sharing a StartTime write into the same
            // folder.
            string folderName = timestamps.StartTime.ToString ( "yyyyMMddHHmmss" );
            string reportDirectory = Path.Combine ( basePath, folderName );
            Directory.CreateDirectory ( reportDirectory );
            // All response streams are opened first, then copied to disk concurrently. The indexed
            // Select numbers files from one, so blob 0 becomes report_1.csv.
            await Task.WhenAll ( ( await Task.WhenAll ( contents.Select ( content => content.ReadAsStreamAsync () ) ) ).Select ( async ( stream, i ) => {
                string fileName = $"report_{i + 1}.csv";
                string filePath = Path.Combine ( reportDirectory, fileName );
                using ( FileStream fileStream = File.Create ( filePath ) ) {
                    await stream.CopyToAsync ( fileStream );
                }
            } ) );
            return reportDirectory;
        }
        private async Task<HttpContent> GetBlobContentAsync ( HttpClient client, string url ) {
            try {
                // A non-success status throws here. The exception is logged and rethrown, so the
                // report download fails as a whole.
                HttpResponseMessage response = ( await client.GetAsync ( url ) ).EnsureSuccessStatusCode ();
                return response.Content;
            } catch ( Exception ex ) {
                Log.Error ( "An error occurred: " + ex.Message, ex );
                throw;
            }
        }
        private async Task<(string Location, int RetryAfter)> StartCostReportAsync ( AuthenticationHeaderValue authHeader, ReportRequest query, CancellationToken cancelToken ) {
            GenerateCostDetailsReportAzureResponse response = await managementClient.GenerateCostDetailsReport ( authHeader, new GenerateReportRequest ( query ), cancelToken );
            // Location is the operation address that FetchReportBlobsAsync later passes to
            // GetCostDetailsOperationResults.
            return (response.Location, response.RetryAfter);
        }
    }
}
