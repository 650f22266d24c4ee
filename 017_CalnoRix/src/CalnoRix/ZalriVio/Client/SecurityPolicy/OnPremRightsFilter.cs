using log4net;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// RIGHTS FILTER. FOR ONPREM ONLY
    /// </summary>
    public class OnPremRightsFilter : ISecurityPolicyRightFilter
    {
        public OnPremRightsFilter()
        {

        }

        /// <summary>
        /// return TRUE if id should be filtered
        /// </summary>
        public bool Filter(string id)
        {
            // Only these two ids are hidden. The comparison is exact and case-sensitive, so the
            // same ids in lowercase are not filtered.
            if (id == "96C27DEC-BBE3-4FE2-91D4-0CD08FE428DE" || id == "B8920898-4881-4713-A07F-E53B35B86861")
            {
                return true;
            }

            return false;
        }
    }
}
