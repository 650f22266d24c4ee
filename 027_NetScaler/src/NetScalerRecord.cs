using System;
namespace NetScaler
{
    /// <summary>
    /// Base for appliance records; Identity matches a stored record to a fresh reading, and
    /// UpdateRecord copies the readings across.
    /// </summary>
    public abstract class NetScalerRecord
    {
        /// <summary>
        /// Get the Type of NetScaler component
        /// </summary>
        public abstract NetScalerType NetScalerType { get; }

        protected NetScalerRecord()
        {
        }

        /// <summary>
        /// Get or set the NetScaler name
        /// </summary>
        public string NetScalerName { get; set; }

        /// <summary>
        /// Get or set the Name of the record
        /// </summary>
        public string RecordName { get; set; }

        /// <summary>
        /// Get or set a unique Guid to this Record
        /// </summary>
        public Guid GeneratedGuid { get; set; }

        /// <summary>
        /// Get the GeneratedGuid as a string value
        /// </summary>
        public string GetGuidString()
        {
            // Gives the default Guid form, e.g. 32 hex digits with hyphens; an unset Guid yields
            // all zeros.
            return GeneratedGuid.ToString();
        }

        /// <summary>
        /// Get or set the value of the parent guid
        /// </summary>
        public string ParentGuid { get; set; }

        /// <summary>
        /// Get the netscaler identity of this object
        /// </summary>
        public virtual string Identity 
        { 
            get
            {
                // Null parts become empty, so a record with neither name set has the identity
                // "@@".
                return "@" + NetScalerName + "@" + RecordName;
            } 
        }

        /// <summary>
        /// Updates this record properties with the properties of record parameter.
        /// This will not update the GeneratedGuid property
        /// </summary>
        /// <param name="record">a NetScalerRecord of type NetScalerRecord.NetScalerType</param>
        public abstract void UpdateRecord(NetScalerRecord record);
    }


}
