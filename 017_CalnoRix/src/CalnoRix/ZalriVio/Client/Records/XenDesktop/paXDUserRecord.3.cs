/*
 * User record built by the resource-record base; it reports the XD7_User entity type and labels
 * itself with its Account property value.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDUserRecord : paXDResourceRecord
    {
        public paXDUserRecord(XDUserRecordCreationParam p) : base(p)
        {
        }

        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return eEntityType.XD7_User;
            }
        }

        public override string Identity
        {
            get
            {
                // This label differs from the site-user record's only in its prefix.
                return string.Format("XD user: {0}", Convert.ToString(Properties["Account"].Value));
            }
        }
    }
}
