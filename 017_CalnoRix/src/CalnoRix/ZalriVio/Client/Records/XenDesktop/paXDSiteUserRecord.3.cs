/*
 * Site-user record built entirely by the resource-record base from its creation parameters. It
 * reports the XD7_UserSession entity type and labels itself with its Account property.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDSiteUserRecord : paXDResourceRecord
    {
        public paXDSiteUserRecord(XDSiteUserRecordCreationParam p) : base(p)
        {
        }
        
        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return eEntityType.XD7_UserSession;
            }
        }

        public override string Identity
        {
            get
            {
                // Convert.ToString turns a null Account value into an empty string, so the label
                // then ends right after the colon.
                return string.Format("XD siteuser: {0}", Convert.ToString(Properties["Account"].Value));
            }
        }       
    }
}
