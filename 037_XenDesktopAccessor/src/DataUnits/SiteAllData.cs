/*
 * Holds a site's name and broker service group GUID, the two values that InertSiteBuilder.WithAll
 * copies; the constructor sets both, and both stay publicly settable afterward.
 */
using System;

namespace XenDesktopAccessor.DataUnits
{
    public class SiteAllData
    {
        public SiteAllData(
            string name,
            Guid brokerServiceGroupUid)
        {
            this.Name = name;
            this.BrokerServiceGroupUid = brokerServiceGroupUid;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public Guid BrokerServiceGroupUid
        {
            get => brokerServiceGroupUid;
            set => brokerServiceGroupUid = value;
        }

        private string name;

        private Guid brokerServiceGroupUid;
    }
}
