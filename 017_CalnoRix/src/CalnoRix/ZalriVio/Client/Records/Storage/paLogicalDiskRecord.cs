namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>Represents a logical disk which is a machine  sub-resource</summary>
    public class paLogicalDiskRecord : paMachineResourceRecord
    {
        /// <summary> Initializes a new instance of the <see cref="paMachineResourceRecord"/> class from DB</summary>
        /// <param name="param">The DB record creation parameters</param>
        public paLogicalDiskRecord(LogicalDiskRecordCreationParams param)
            : base(param)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return CalnoRix.ZalriVio.eEntityType.LogicalDisk;
            }
        }

        /// <summary>Gets the record identity.</summary>
        /// <value>The identity.</value>
        public override string Identity
        {
            get
            {
                // Example: DiskName "C:" on machine "VM01" gives "Logical Disk: C: on Computer:
                // VM01.". oMachine must be non-null here.
                return "Logical Disk: " + Convert.ToString(this.GetPropertyValue("DiskName")) + " on Computer: " + this.oMachine.sName + ".";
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
                // This throws if the DiskName entry or its value is missing; ObjectName returns
                // empty in that case.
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
                try
                {
                    // Any failure reading DiskName gives an empty name instead of an exception.
                    return this.Properties["DiskName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>Gets a value indicating whether this instance is network disk.</summary>
        /// <value>
        /// <c>true</c> if this instance is network disk; otherwise, <c>false</c>.
        /// </value>
        public bool IsNetworkDisk
        {
            get
            {
                // Any non-whitespace NetworkDriveFileSystemLocation marks a network disk. Null,
                // empty or blank means the disk is treated as local.
                return !string.IsNullOrWhiteSpace(this.GetPropertyData<string>("NetworkDriveFileSystemLocation"));
            }
        }

        /// <summary>Gets a value indicating whether this instance is linux disk.</summary>
        /// <value>
        /// <c>true</c> if this instance is linux disk; otherwise, <c>false</c>.
        /// </value>
        public bool IsLinux
        {
            get
            {
                return this.GetPropertyData<bool>("IsLinux");
            }
        }

        /// <summary>Gets the record resource identifier.</summary>
        /// <returns>resource id.</returns>
        public override int GetResourceId()
        {
            return this.ObjectId;
        }

        /// <summary>Called when [disposing].</summary>
        protected override void OnDisposing()
        {
            // The base disposal runs first; the parent machine's distribution is updated
            // afterwards.
            base.OnDisposing();

            paMachineRecord parentMachine = this.oMachine;

            // The parent may already be gone at disposal, so this skips the removal rather than
            // throwing. It runs for network disks too.
            parentMachine?.LogicalDisksSeverityDistribution.Remove(this);
        }

        /// <summary>Is called when record severity has been changed(<see cref="P:paClient.Core.Records.paRecord.Severity" />).</summary>
        /// <param name="e">Contains information about the severity change</param>
        protected override void OnRecordSeverityChanged(RecordSeverityChangedEventArgs e)
        {
            base.OnRecordSeverityChanged(e);
            var parentMachine = this.oMachine;
            // Network disks are not moved between severity buckets, so severity changes on them
            // leave the machine's logical disk distribution unchanged.
            if (parentMachine != null && !this.IsNetworkDisk)
            {
                // The old bucket is left before the new one is joined. When old and new severity
                // are equal, the record ends up back in that same bucket.
                parentMachine.LogicalDisksSeverityDistribution[e.OldSeverity].Remove(this);
                parentMachine.LogicalDisksSeverityDistribution[e.NewSeverity].Add(this);
            }
        }
    }
}
