/*
 * Implements the Get-CUVendorVMs cmdlet, which lists the computers under one folder of the
 * monitoring service and reports each one's DNS name, its folder path relative to that folder, and
 * its association mask. ProcessRecord first queries the Folders table to confirm that exactly one
 * folder matches the path and that it is connected. It then queries ComputerView, focused on the
 * same path, with the caller's Take and Skip paging. Each computer row is mapped through
 * CalculateDnsName and CalculateFolderPath, and the folder's EntityType decides which vendor
 * column gives the path. The result is written as one object carrying the service's Returned and
 * Total counts.
 */
using ZalriVio.PowerShell.Common;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService
{
    [Cmdlet(VerbsCommon.Get, "CUVendorVMs")]
    public class GetVendorVm : SecuredZalriVioPSCmdlet
    {
        /// <summary>
        /// Row shape of the Folders query; JSON deserialization fills these properties from the two
        /// fields requested in PerformFolderRequest.
        /// </summary>
        private class FolderResponseData
        {
            public bool IsConnected { get; set; }
            public EntityType EntityType { get; set; }
        }

        /// <summary>
        /// Each property corresponds to one field requested in PerformComputerRequest, so adding a
        /// column needs a change in both places.
        /// </summary>
        private class ComputerResponseData
        {
            public string GuestHostName { get; set; }
            public string sName { get; set; }
            public string ParentFolderPath { get; set; }
            public string hFolderPath { get; set; }
            public string xdVDAFolderPath { get; set; }
            public string xdBrokerFolderPath { get; set; }
            public string awsParentFolder { get; set; }
            public string AzureParentFolderPath { get; set; }
            public int AssociationMask { get; set; }
        }

        private class QueryResponse<T>
        {
            public T Data { get; set; }

            public int Returned { get; set; }

            public int Total { get; set; }
        }

        /// <summary>
        /// Each value is a single bit, and CalculateFolderPath matches only these exact values, so
        /// a folder whose EntityType combines bits or holds any other value falls through to
        /// ParentFolderPath.
        /// </summary>
        private enum EntityType : long
        {
            /// <summary>
            /// Hypervisor ([xi] Hypervisor: Is this an actual hypervisor itself). Xiapi 2.0.
            /// </summary>
            Hypervisor = 1L << 3,
            /// <summary>
            /// EUC ([xi] Desktop: This folder is a end-to-end (EUC) client virtual desktop infrastructure). Xiapi 2.0.
            /// </summary>
            EndUserComputing = 1L << 11,
            /// <summary>
            /// Cloud ([xi] Cloud: This folder is a public Cloud tenant). Xiapi 2.0.
            /// </summary>
            Amazon = 1L << 19,
            Azure = 1L << 48,
        }

        [Parameter(Mandatory = true, Position = 1)]
        public string FolderPath { get; set; }

        /// <summary>
        /// Page size sent to the service; the attribute limits caller input to 1–500, and the
        /// default asks for the maximum.
        /// </summary>
        [Parameter(Mandatory = false, Position = 2)]
        [ValidateRange(1, 500)]
        public int Take { get; set; } = 500;

        /// <summary>
        /// Number of rows skipped before the page starts; with Take 500, Skip 500 asks for rows
        /// 501–1000.
        /// </summary>
        [Parameter(Mandatory = false, Position = 3)]
        public int Skip { get; set; }


        protected override void ProcessRecord()
        {
            InvokeServiceMethod(delegate (IQueryMonitorService svc)
                {
                    // The folder lookup runs first and throws if the folder is missing, ambiguous
                    // or disconnected, so the computer query only runs for one valid folder, whose
                    // EntityType every row then needs.
                    var folder = this.PerformFolderRequest(svc);
                    var computerList = this.PerformComputerRequest(svc);

                    // Select is deferred, so rows are mapped only when the written object's Data
                    // is enumerated; a null Data array gives null Data rather than an empty
                    // sequence.
                    var response = new QueryResponse<object>
                    {
                        Data = computerList.Data?.Select(computer =>
                        {
                            var dnsName = this.CalculateDnsName(computer);
                            var folderPath = this.CalculateFolderPath(computer, folder.Data);

                            return new
                            {
                                dnsName,
                                folderPath,
                                computer.AssociationMask
                            };
                        }),
                        Returned = computerList.Returned,
                        Total = computerList.Total
                    };

                    this.WriteObject(response);
                }
            );
        }

        private QueryResponse<FolderResponseData> PerformFolderRequest(IQueryMonitorService service)
        {
            var request = CreateDefaultRequest(
                table: "Folders",
                fields: new string[]
                {
                    "IsConnected",
                    "EntityType"
                });
            // Single quotes are doubled so the path stays one quoted literal; for example a'b
            // becomes Path='a''b'.
            request.Where = $"Path='{this.FolderPath?.Replace("'", "''")}'";

            var response = service.ExecuteQuery(request);

            if (!response.Success)
            {
                throw new InvalidOperationException($"Query has failed with error: '{response.Error}'");
            }

			int folderCount = response.Total;// actual total is returned in 'Total'

			// Exactly one match is required, and zero or several matches give distinct errors; the
			// Single calls below rely on this check.
			if (folderCount == 0)
			{
				throw new InvalidOperationException($"Target folder ({this.FolderPath}) does not exist.");
			}
			else if (folderCount > 1)
			{
				throw new InvalidOperationException($"Target folder ({this.FolderPath}) could not be determined due to the existence of multiple records.");
			}

			var data = JsonConvert.DeserializeObject<FolderResponseData[]>(response.Data);

            // A disconnected folder is rejected here, before any computers are queried.
            if (!data.Single().IsConnected)
            {
                throw new InvalidOperationException($"Target folder ({this.FolderPath}) is not connected.");
            }

            var folder = new QueryResponse<FolderResponseData>
            {
                Data = data.Single(),
                Returned = response.Returned,
                Total = response.Total,
            };

            return folder;
        }

        private QueryResponse<ComputerResponseData[]> PerformComputerRequest(IQueryMonitorService service)
        {
            var request = CreateDefaultRequest(
                table: "ComputerView",
                fields: new string[]
                {
                    "GuestHostName",
                    "sName",
                    "ParentFolderPath",
                    "hFolderPath",
                    "xdVDAFolderPath",
                    "xdBrokerFolderPath",
                    "awsParentFolder",
                    "AzureParentFolderPath",
                    "AssociationMask",
                });
            // The computer query is scoped by Focus on the folder path instead of a Where clause;
            // Take and Skip replace the default page of 100 rows.
            request.Focus = this.FolderPath ?? "";
            request.Take = this.Take;
            request.Skip = this.Skip;

            var response = service.ExecuteQuery(request);

            if (!response.Success)
            {
                throw new InvalidOperationException($"Query has failed with error: '{response.Error}'");
            }

            // Returned and Total are passed through unchanged so the caller can page with Skip.
            var data = JsonConvert.DeserializeObject<ComputerResponseData[]>(response.Data);

            var computerList = new QueryResponse<ComputerResponseData[]>
            {
                Data = data,
                Returned = response.Returned,
                Total = response.Total,
            };

            return computerList;
        }

        /// <summary>
        /// Sets every request field to a neutral default, so callers set only what differs: no
        /// sort, filter or search, the first 100 rows, and enums left untranslated.
        /// </summary>
        private static MonitorQueryRequest CreateDefaultRequest(string table, string[] fields) =>
            new MonitorQueryRequest
            {
                Table = table,
                Fields = fields,
                Scheme = "Main",
                Sort = new Tuple<string, SortDirection>[0],
                Where = string.Empty,
                Take = 100,
                Skip = 0,
                TakeAll = false,
                Focus = string.Empty,
                Search = string.Empty,
                SearchField = string.Empty,
                TranslateEnums = false,
            };

        /// <summary>
        /// Prefers the guest OS host name and falls back to sName when that name is null, empty or
        /// whitespace; sName is returned as is.
        /// </summary>
        private string CalculateDnsName(ComputerResponseData computer)
        {
            if (!string.IsNullOrWhiteSpace(computer.GuestHostName))
            {
                return computer.GuestHostName;
            }
            return computer.sName;
        }

        private string CalculateFolderPath(ComputerResponseData computer, FolderResponseData folder)
        {
            string computerFolderPath = string.Empty;

            // Picks the vendor-specific folder column by the target folder's type; for EUC the VDA
            // path is used unless it is blank, in which case the broker path is used.
            switch (folder.EntityType)
            {
                case EntityType.Hypervisor:
                    computerFolderPath = computer.hFolderPath;
                    break;

                case EntityType.EndUserComputing:
                    computerFolderPath = string.IsNullOrWhiteSpace(computer.xdVDAFolderPath) ?
                        computer.xdBrokerFolderPath :
                        computer.xdVDAFolderPath;
                    break;

                case EntityType.Amazon:
                    computerFolderPath = computer.awsParentFolder;
                    break;

                case EntityType.Azure: // azure
                    computerFolderPath = computer.AzureParentFolderPath;
                    break;
            }

            // if there was no VM folder for the previous entity types
            computerFolderPath = string.IsNullOrWhiteSpace(computerFolderPath) ?
                        computer.ParentFolderPath :
                        computerFolderPath;

            // Only the FolderPath prefix is removed; if ParentFolderPath is null too, this throws.
            // For example, Root\Vms\A with FolderPath Root\Vms gives A.
            return computerFolderPath.Substring(computerFolderPath.StartsWith(this.FolderPath, StringComparison.Ordinal) ? this.FolderPath.Length : 0).Trim('\\');
        }
    }
}
