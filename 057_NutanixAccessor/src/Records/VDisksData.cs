/*
 * Virtual disk data set: a dictionary of VDisk objects keyed by string.
 */
using System.Collections.Generic;
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class VDisksData : BaseData
    {
        public Dictionary<string, VDisk> VDisk { get; set; }
    }
}
