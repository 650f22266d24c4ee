/*
 * Builds one merged list of virtual machines from three API calls: a version-one listing, a
 * version-two listing with disk configuration, and a paged version-two listing with NIC
 * configuration. Fetch issues all three, then MakeVMsResponse folds each successful one, in that
 * order, into a dictionary keyed by UUID. Version-two data is therefore applied over machines
 * first built from version one. The dictionary is never cleared, so machines from earlier Fetch
 * calls stay in later results.
 */
using System.Collections.Generic;
using System.Linq;
using static NutanixAccessor.Records.Enums;
using NutanixDomain;
using static NutanixDomain.NutanixEnums;

namespace NutanixAccessor.Records
{
    public class VMsRecord : BaseRecord
    {
        private const string VERSION_REQUEST = "vms";
        private const ApiVersion VERSION_ONE = ApiVersion.VersionOne;
        private const ApiVersion VERSION_TWO = ApiVersion.VersionTwo;
        /// <summary>
        /// Keyed by UUID; version-one entries are only added when absent, while version-two entries
        /// update or add.
        /// </summary>
        private Dictionary<string, VMachine> _VMsDict;
        private const string QUERY_FOR_INCLUDE_VM_NIC_CONFIG = "include_vm_nic_config=true";
        private const string QUERY_FOR_INCLUDE_VM_DISKS_CONFIG = "include_vm_disk_config=true";

        /// <summary>
        /// Also multiplies the page counter into the offset, so counter 2 requests offset 2000.
        /// </summary>
        private const int BATCH_SIZE = 1000;
        private const string QUERY_FOR_PAGINATED_REQUEST = "length={0}";
        private bool _filterByCVM;

        public VMsRecord(bool filterByCVM = false)
        {
            FilterByCVM = filterByCVM;
            _VMsDict = new Dictionary<string, VMachine>();
        }

        public bool FilterByCVM
        {
            get { return _filterByCVM; }
            set { _filterByCVM = value; }
        }

        public override BaseNutanixResponse Fetch(NutanixrAccessor.NutanixAPI api)
        {
            BaseNutanixResponse entities = null;
            StatusCode statusV1;
            string query = null;
            // Only the version-one call is filtered, so the unfiltered version-two calls can still
            // add machines the filter excluded.
            if (FilterByCVM)
            {
                query = "?filterCriteria=is_cvm%3D%3D1";
            }
            var responseV1 = api.GetData<VMsResponseV1>(VERSION_REQUEST, ApiVersion.VersionOne, out statusV1, query);
            responseV1.StatusCode = statusV1;

            var responseV2 = api.GetData<VMsResponseV2>(VERSION_REQUEST, ApiVersion.VersionTwo, out StatusCode statusV2, "?" + QUERY_FOR_INCLUDE_VM_DISKS_CONFIG);
            responseV2.StatusCode = statusV2;

            var batchResponseV2 = GetBatchRequestV2(api, out StatusCode statusV2Batch);

            // Any single successful call is enough; failed responses are skipped during the merge.
            if (responseV1.StatusCode == StatusCode.OK || responseV2.StatusCode == StatusCode.OK || batchResponseV2.StatusCode == StatusCode.OK)
            {
                entities = MakeVMsResponse(responseV1, responseV2, batchResponseV2);
            }
            return entities;
        }

        private VMsResponseV2 GetBatchRequestV2(NutanixrAccessor.NutanixAPI api, out StatusCode statusV2Batch)
        {
            statusV2Batch = StatusCode.OK;
            VMsResponseV2 batchResponse = new VMsResponseV2();
            // Starting at -1 makes a failed first request end the loop at once, since processed 0
            // is not below -1.
            long totalEntities = -1;
            long processed = 0;

            List<VMachineV2> list = new List<VMachineV2>();
            string queryForLengh = string.Format(QUERY_FOR_PAGINATED_REQUEST, BATCH_SIZE);
            // Counts failures across the whole loop and is never reset, so four failures in total
            // stop paging.
            int iterations = 0;
            int offset = 0;
            do
            {
                string queryForOffset = $"offset={offset * BATCH_SIZE}";
                var tmpVMsResponseV2 = api.GetData<VMsResponseV2>(VERSION_REQUEST, ApiVersion.VersionTwo, out statusV2Batch, "?" + QUERY_FOR_INCLUDE_VM_NIC_CONFIG + "&" + queryForLengh + "&" + queryForOffset);
                tmpVMsResponseV2.StatusCode = statusV2Batch;
                if (tmpVMsResponseV2.StatusCode == StatusCode.OK)
                {
                    list.AddRange(tmpVMsResponseV2.Entities.ToList());
                    // With 2500 machines, three pages bring processed to 1000, 2000 and 2500,
                    // which equals the total and ends the loop.
                    totalEntities = tmpVMsResponseV2.Metadata.GrandTotalEntities;
                    processed += tmpVMsResponseV2.Metadata.Count;
                    offset++;
                }
                else
                {
                    // Offset stays unchanged, so the same page is requested again.
                    iterations++;
                }
            } while (processed < totalEntities && iterations < 4);

            // Holds the last request's status, so if the final attempt failed, the pages already
            // collected are not merged.
            batchResponse.StatusCode = statusV2Batch;
            batchResponse.Entities = list.ToArray();
            return batchResponse;
        }

        private BaseNutanixResponse MakeVMsResponse(VMsResponseV1 responseV1, VMsResponseV2 responseV2, VMsResponseV2 batchResponseV2)
        {
            VMsResponse response = null;
            if (responseV1.StatusCode == StatusCode.OK)
            {
                MakeVMsV2UsingV1(responseV1);
            }
            if (responseV2.StatusCode == StatusCode.OK)
            {
                UpdateVMsV2(responseV2);
            }
            if (batchResponseV2.StatusCode == StatusCode.OK)
            {
                UpdateVMsV2(batchResponseV2);
            }
            // No collected machine yields null rather than an empty response.
            if (_VMsDict.Count > 0)
            {
                response = new VMsResponse();
                response.Entities = _VMsDict.Values.ToArray();
                return response;
            }
            return response;
        }

        private void MakeVMsV2UsingV1(VMsResponseV1 responseV1)
        {
            foreach (VMachineV1 machineV1 in responseV1.Entities)
            {
                // A UUID repeated in the version-one list keeps its first occurrence.
                if (!_VMsDict.ContainsKey(machineV1.Uuid))
                {
                    VMachine machineV2 = new VMachine();
                    machineV1.Update(machineV2);
                    _VMsDict.Add(machineV1.Uuid, machineV2);
                }
            }
        }

        private void UpdateVMsV2(VMsResponseV2 responseV2)
        {
            foreach (VMachineV2 entity in responseV2.Entities)
            {
                // Unknown UUIDs get a new machine, while known ones are passed to Update, so disk
                // and NIC data reach the same object.
                if (!_VMsDict.TryGetValue(entity.Uuid, out VMachine existing))
                {
                    existing = new VMachine();
                    entity.Update(existing);
                    _VMsDict.Add(entity.Uuid, existing);
                }
                else
                {
                    entity.Update(existing);
                }
            }
        }
    }
}
