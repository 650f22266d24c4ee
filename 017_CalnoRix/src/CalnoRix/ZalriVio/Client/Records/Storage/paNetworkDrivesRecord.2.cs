namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    using System;
    using System.Linq;

    using CalnoRix.ZalriVio.Client.Records.BaseClasses;
    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>
    /// Represents a network drives record
    /// </summary>
    /// <seealso cref="paMachineResourceRecord" />
    public class paNetworkDrivesRecord : paMachineResourceRecord
    {
        /// <summary> Initializes a new instance of the <see cref="paMachineResourceRecord"/> class from DB</summary>
        /// <param name="param">The DB record creation parameters</param>
        public paNetworkDrivesRecord(NetworkDrivesRecordCreationParams param)
            : base(param)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return CalnoRix.ZalriVio.eEntityType.NetworkDrives;
            }
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity
        {
            get
            {
                // Example: DiskName "Z:", session 2, computer "PC1", user "user1" gives "Network
                // Drive: Z: Session Id = 2 MachineName= PC1  UserName= user1 ". The double space
                // and trailing space are part of the format. string.Format writes null arguments
                // as empty text.
                return string.Format(
                    "Network Drive: {0} Session Id = {1} MachineName= {2}  UserName= {3} ",
                    Convert.ToString(this.GetPropertyValue("DiskName")),                           // 0
                    this.GetPropertyValue(Convert.ToString("NetworkDriveSessionId")),              // 1
                    this.GetPropertyValue(Convert.ToString("Computer")),                           // 2
                    this.GetPropertyValue(Convert.ToString("NetworkDriveUserName")));              // 3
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
                // This throws if the DiskName entry or its value is missing; ObjectName covers
                // that case with an empty string.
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
                // A missing DiskName entry or a null value gives an empty name rather than an
                // exception.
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
