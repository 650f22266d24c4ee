namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    using System;
    using System.Linq;

    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>
    /// Represents a fslogix disk record
    /// </summary>
    /// <seealso cref="paMachineResourceRecord" />
    public class paFsLogixDiskRecord : paMachineResourceRecord
    {
        /// <summary> Initializes a new instance of the <see cref="paMachineResourceRecord"/> class from DB</summary>
        /// <param name="param">The DB record creation parameters</param>
        public paFsLogixDiskRecord(FsLogixDiskRecordCreationParams param)
            : base(param)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return CalnoRix.ZalriVio.eEntityType.FsLogixDisk;
            }
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity
        {
            get
            {
                // Example: DiskName "D:" on machine "VM01" gives "FSLogix Disk: D: on Computer:
                // VM01.". oMachine must be non-null here.
                return "FSLogix Disk: " + Convert.ToString(this.GetPropertyValue("DiskName")) + " on Computer: " + this.oMachine.sName + ".";
            }
        }

        /// <summary>
        /// Gets the name column.
        /// </summary>
        /// <value>The name column.</value>
        public override string NameColumn
        {
            get
            {
                // Unlike ObjectName, this throws if the DiskName entry or its value is missing.
                return this.Properties["DiskName"].Value.ToString();
            }
        }

        /// <summary>
        /// Gets the object name.
        /// </summary>
        /// <value>The object name.</value>
        public override string ObjectName
        {
            get
            {
                // Any failure reading DiskName, such as a missing key or a null value, yields an
                // empty name instead of an exception.
                try
                {
                    return this.Properties["DiskName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>Gets the record resource identifier.</summary>
        /// <returns>resource id.</returns>
        public override int GetResourceId()
        {
            return this.ObjectId;
        }
    }
}
