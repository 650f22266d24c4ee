/*
 * Host data set: a dictionary of Host objects keyed by string.
 */
using System.Collections.Generic;
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class HostsData : BaseData
    {
        public Dictionary<string, Host> Host { get; set; }
    }
}
