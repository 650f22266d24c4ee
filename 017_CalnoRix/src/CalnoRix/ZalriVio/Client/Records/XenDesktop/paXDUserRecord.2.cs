/*
 * Wraps a resource record as a user: it reports the User entity type and labels itself with the
 * Account property.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
  public class paXDUserRecord : paXDResourceRecord
  {
    public paXDUserRecord(XDUserRecordCreationParam p) : base((XDResourceRecordCreationParam) p)
    {
    }

    public override eEntityType EntityType => eEntityType.User;

    public override string Identity
    {
      // A null Account gives an empty string here, leaving "XD user: " with nothing after it.
      get => string.Format("XD user: {0}", (object) Convert.ToString(this.Properties["Account"].Value));
    }
  }
}
