/*
 * Models one running instance of a published application, identified by its instance SID property
 * and displayed by its instance name.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDApplicationInstanceRecord : paXDResourceRecord
    {
        public paXDApplicationInstanceRecord(XDPublishedAppsInstance p)
            : base(p)
        {
        }

        override public eEntityType EntityType
        {
            get { return eEntityType.XDApplicationInstance; }
        }

        public override string Identity
        {
            get
            {
                return $"XD application instance: {System.Convert.ToString(Properties["xdInstanceAppInstancesSID"].Value)}";
            }
        }

        public override string NameColumn
        {
            get
            {
                // ToString is called on the stored value directly, so a null value throws rather
                // than giving an empty name.
                return Properties["xdInstanceName"].Value.ToString();
            }
        }
    }
}
