using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    // A virtual SecurityPolicySchemeItem that is assigned to multiple records and represents the same security grouping
    public class SecurityPolicyVirtualSchemeItem : SecurityPolicySchemeItem, System.IComparable<SecurityPolicyVirtualSchemeItem>
    {
        /// <summary>
        /// The list is created here so that code adding ids never sees null. A setter call can
        /// still replace it with null.
        /// </summary>
        public SecurityPolicyVirtualSchemeItem() : base()
        {
            InstructionsIds = new List<string>();
        }

        public List<string> InstructionsIds { get; set; }

        public int CompareTo(SecurityPolicyVirtualSchemeItem other)
        {
            // Reuses the base ordering, so virtual items and plain items line up by the same
            // rules.
            return base.Compare(this, other);
        }
    }
}
