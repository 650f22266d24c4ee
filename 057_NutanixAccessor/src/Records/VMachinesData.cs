/*
 * Virtual machine data set: a dictionary of VMachine objects keyed by string.
 */
using System.Collections.Generic;
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class VMachinesData: BaseData
    {
        public Dictionary<string, VMachine> VMachine { get; set; }
    }
}
