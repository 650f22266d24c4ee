/*
 * Fetches all virtual disks through the version-two API page by page, then drops any entries that
 * repeat a UUID. Each request asks for one page of up to 3000 items. A successful page adds its
 * entities and moves to the next page number. A failed page is counted and the same page is
 * requested again.
 */
using System.Collections.Generic;
using System.Linq;
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class VdiskRecord: BaseRecord
    {
        private const string EntityName = "virtual_disks";
        private const Enums.ApiVersion ApiVersion = Enums.ApiVersion.VersionTwo;
        private const int Pagesize = 3000;
        private const string PageQueryString = "page={0}";
        private const string CountQueryString = "count={0}";
        private const int MaxFaults = 4;

        public override BaseNutanixResponse Fetch(NutanixrAccessor.NutanixAPI api)
        {
            var result = new VDiskResponse();
            // Because the total starts at -1, a failed first request ends the loop at once, since
            // 0 is not below -1. Retries only happen after at least one page has succeeded.
            long totalEntities = -1; int faultCount = 0;
            long currentEntities = 0;
            List<VDisk> diskItems = new List<VDisk>();
            int pagenumber = 1;
            do
            {
                string pageUrl = string.Format(PageQueryString, pagenumber);
                string countUrl = string.Format(CountQueryString, Pagesize);
                // For example, the query for page 2 is "?page=2&count=3000".
                var response = api.GetData<VDiskResponse>(EntityName, ApiVersion, out var status, "?" + pageUrl + "&" + countUrl);
                response.StatusCode = status;
                if (response.StatusCode == NutanixEnums.StatusCode.OK)
                {
                    diskItems.AddRange(response.Entities.ToList());
                    pagenumber++;
                    currentEntities += response.Metadata.Count;
                    totalEntities = response.Metadata.GrandTotalEntities;
                }
                else
                {
                    faultCount++;
                }
            }
            while (currentEntities < totalEntities && faultCount < MaxFaults);
            result.Entities = diskItems.ToArray();
            RemoveDuplicateDisks(result);//Some fields belongs to current vdisk.. some fields belongs to backup/snapshot type, hence make sure that no duplicate
            return result;
        }

        /// <summary>
        /// Keeps the first entity seen for each UUID and drops any later ones with the same UUID.
        /// </summary>
        private void RemoveDuplicateDisks(VDiskResponse response)
        {
            Dictionary<string, VDisk> items = new Dictionary<string, VDisk>();
            for (int count = 0; count < response.Entities.Length; count++)
            {
                if (!items.TryGetValue(response.Entities[count].Uuid, out _))
                {
                    items.Add(response.Entities[count].Uuid, response.Entities[count]);
                }
            }
            response.Entities = items.Values.ToArray();
        }
    }
}
