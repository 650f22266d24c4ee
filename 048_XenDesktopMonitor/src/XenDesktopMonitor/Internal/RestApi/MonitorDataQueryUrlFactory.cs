/*
 * Builds OData query URLs from a base address and a QuerySpecs. Options are appended in a fixed
 * order ($top, $filter, $select, $skip, $expand, $count), with '?' before the first and '&' before
 * the rest. For example, with Entity Machines, page size 100 and skip 200, the result is
 * base/Machines?$top=100&$filter=…&$skip=200&$expand=…&$count=true. Values are inserted as given,
 * without escaping.
 */
using System;
using System.Text;

namespace XenDesktopMonitor.Internal.RestApi
{
    internal class MonitorDataQueryUrlFactory
    {
        private readonly string _baseAddress;
        
        public MonitorDataQueryUrlFactory(string baseAddress)
        {
            // A null base address is rejected here, so GetUrl can always concatenate it.
            _baseAddress = baseAddress ?? throw new ArgumentNullException(nameof(baseAddress));
        }

        public string GetUrl(QuerySpecs specs, int pageSize, int skip = 0, bool withCount = true)
        {
            StringBuilder url = new StringBuilder(_baseAddress +"/" +specs.Entity);
            char separator = '?';
            
            // A page size of zero or less adds no $top.
            if (pageSize > 0)
            {
                url.Append(separator).Append($"$top={pageSize}");
                separator = '&';
            }               

            if (!string.IsNullOrEmpty(specs.Filter))
            {
                url.Append(separator).Append("$filter=" + specs.Filter);
                separator = '&';
            }

            if (!string.IsNullOrEmpty(specs.Select))
            {
                url.Append(separator).Append("$select=" + specs.Select);
                separator = '&';
            }

            // Skip 0, as on the first page, adds no $skip.
            if (skip > 0)
            {
                url.Append(separator).Append($"$skip={skip}");
                separator = '&';
            }                

            if (!string.IsNullOrEmpty(specs.Expand))
            {
                url.Append(separator).Append("$expand=" + specs.Expand);
                separator = '&';
            }

            // $count=true is on by default; the paging loop in MonitorHttpClient relies on the
            // returned count to know when it has read everything.
            if (withCount)
            {
                url.Append(separator).Append("$count=true");
                separator = '&';
            }

            return url.ToString();
        }
    }
}
