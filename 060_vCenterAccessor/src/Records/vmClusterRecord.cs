using Vim25Api;
using log4net;
using vCenterAccessor.Records;
using vCenterAccessor;
using System.Management.Automation;

namespace vCenterAccessor.Records
{
    /// <summary>
    /// This class is wrapper over an ESX cluster bject.
    /// </summary>
    public class vmClusterRecord : vmTreeRecord
    {
        /// <summary>
        /// Initializes a new instance of the vmClusterRecord class.
        /// </summary>
        /// <param name="data">The underlying ObjectContent</param>
        public vmClusterRecord(ObjectContent data)
            : base(data)
        {
        }

        /// <summary>
        /// Property: Config
        /// </summary>
        public ClusterConfigInfo Config
        {
            get
            {
                // The cast throws if the stored value is not a ClusterConfigInfo; the property
                // name must match the one fetched for this object.
                return (ClusterConfigInfo)this.GetProperty("configuration");
            }
        }
       
        /// <summary>
        /// Property: ConfigEx
        /// </summary>
        public ClusterConfigInfoEx ConfigEx
        {
            get
            {
                // Reads "configurationEx", the extended form, separately from Config; both casts
                // depend on the retrieved property set.
                return (ClusterConfigInfoEx)this.GetProperty("configurationEx");
            }
        }
    }
}
