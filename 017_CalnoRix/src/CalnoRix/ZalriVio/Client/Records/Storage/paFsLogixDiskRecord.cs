/*
 * Machine-resource record for an FSLogix disk. It is named by its DiskName property and identified
 * together with the owning machine's name.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    public class paFsLogixDiskRecord : paMachineResourceRecord
    {
        public paFsLogixDiskRecord(FsLogixDiskRecordCreationParams param) : base(param)
        {
        }

        public override eEntityType EntityType { get { return eEntityType.FsLogixDisk; } }

        public override string Identity
        {
            // Example: DiskName Profile.vhdx on machine PC1 gives "FSLogix Disk: Profile.vhdx on
            // Computer: PC1."
            get { return "FSLogix Disk: " + Convert.ToString(GetPropertyValue("DiskName")) + " on Computer: " + oMachine.sName + "."; }
        }

        public override string NameColumn
        {
            get
            {
                // Any exception while reading DiskName propagates from here. ObjectName below
                // catches it and returns an empty string instead.
                return Properties["DiskName"].Value.ToString();
            }
        }

        public override string ObjectName
        {
            get
            {
                try
                {
                    return Properties["DiskName"].Value.ToString();
                }
                catch
                {
                    return String.Empty;
                }
            }
        }

        public override int GetResourceId()
        {
            return ObjectId;
        }
    }
}
