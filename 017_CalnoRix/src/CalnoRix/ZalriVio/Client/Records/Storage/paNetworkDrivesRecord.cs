/*
 * Machine-resource record for a network drive. It is named by DiskName and identified by disk,
 * session id, computer and user name.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.Storage
{
    public class paNetworkDrivesRecord : paMachineResourceRecord
    {
        public paNetworkDrivesRecord(NetworkDrivesRecordCreationParams param) : base(param)
        {
        }

        public override eEntityType EntityType { get { return eEntityType.NetworkDrive; } }

        public override string Identity
        {
            // Convert.ToString on the literal key names returns them unchanged, and null property
            // values render as empty text. Example: drive Z:, session 3, computer PC1 and user u1
            // give "Network Drive: Z: Session Id = 3 MachineName= PC1  UserName= u1 ".
            get { return $"Network Drive: {Convert.ToString(GetPropertyValue("DiskName"))} Session Id = {GetPropertyValue(Convert.ToString("NetworkDriveSessionId"))} " +
                        $"MachineName= {GetPropertyValue(Convert.ToString("Computer"))}  " +
                        $"UserName= {GetPropertyValue(Convert.ToString("NetworkDriveUserName"))} "; }
        }

        public override string NameColumn
        {
            get
            {
                return Properties["DiskName"].Value.ToString();
            }
        }

        public override string ObjectName
        {
            get
            {
                // ObjectName swallows any exception and returns an empty string, while NameColumn
                // above lets the exception propagate.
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
