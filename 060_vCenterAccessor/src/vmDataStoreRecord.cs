using System;

namespace vCenterAccessor
{
    /// <summary>
    /// Datastore record over a property-collector result.
    /// </summary>
    public class vmDataStoreRecord : vmTreeRecord
    {
        public vmDataStoreRecord(Vim25Api.ObjectContent data)
            : base(data)
        { }

        /// <summary>
        /// A datastore whose summary.type is exactly "vsan".
        /// </summary>
        public bool IsVsanDatastore
        {
            get
            {
                return vCenterFactory.Vsan_Type.Equals(Convert.ToString(GetProperty(vCenterSchema.DatastoreProperties.Type)));
            }
        }
    }
}
