/*
 * Gives tree-view code a record's name and whether it should be shown, with only cluster and
 * datacenter objects marked visible.
 */
using System;

namespace vCenterAccessor
{
    public class vmTreeRecord: vmRecord
    {
        public vmTreeRecord(Vim25Api.ObjectContent data)
            :base(data)
        {}


        public string Name
        {
            get
            {
                // A missing name becomes an empty string rather than null.
                return Convert.ToString( GetProperty("name") );
            }
        }
        

        /// <summary>
        /// Only datacenters and clusters are tree-viewable
        /// </summary>
        public bool IsVisible
        {
            // The switch tests ObjectType, which is the managed object reference's type, so the
            // match is exact and case-sensitive.
            get 
            {
                // match on the type
                switch (ObjectType)
                {
                    case "ClusterComputeResource":
                    case "Datacenter":
                        return true;
                    default:
                        return false;
                }

            }
        }
    }
}
