/*
 * Base record holding a type label and a GUID for derived vSAN records.
 */
using System;

namespace vCenterAccessor.Records.VsanEntities
{
    public class VsanBaseClass
    {
        public virtual string Type { get; set; }
        public Guid UUID { get; set; }
    }
}
