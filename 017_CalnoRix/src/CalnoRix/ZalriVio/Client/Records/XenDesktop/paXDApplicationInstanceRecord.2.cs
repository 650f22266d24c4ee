/*
 * A single running instance of a XenDesktop published application, identified by its
 * application-instance SID property and shown under its instance name.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDApplicationInstanceRecord : paXDResourceRecord
    {
        public paXDApplicationInstanceRecord(XDPublishedAppsInstance p) : base(p)
        {
        }

        public override eEntityType EntityType => eEntityType.paXDApplicationInstanceRecord;

        /// <summary>
        /// Convert.ToString turns a null SID into an empty string, unlike NameColumn, which throws
        /// on a null name.
        /// </summary>
        public override string Identity => $"XD application instance: {Convert.ToString(Properties["xdInstanceAppInstancesSID"].Value)}";

        public override string NameColumn => Properties["xdInstanceName"].Value.ToString();
    }
}
