/*
 * Wraps a resource record as a site user: it reports the SiteUser entity type and builds its
 * identity label from the Account property.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
  public class paXDSiteUserRecord : paXDResourceRecord
  {
    public paXDSiteUserRecord(XDSiteUserRecordCreationParam p) : base((XDResourceRecordCreationParam) p)
    {
    }

    public override eEntityType EntityType => eEntityType.SiteUser;

    public override string Identity
    {
      // A null Account value becomes an empty string through Convert.ToString, so the label then
      // ends after the colon.
      get => string.Format("XD siteuser: {0}", (object) Convert.ToString(this.Properties["Account"].Value));
    }
  }
}
