// Stands in for the NITRO SDK: the statistics resources (/nitro/v1/stat) that 027_NetScaler
// reads, with the counters it uses.
using com.citrix.netscaler.nitro.resource.Base;
using com.citrix.netscaler.nitro.service;

namespace com.citrix.netscaler.nitro.resource.stat.basic
{
    public class service_stats : base_resource
    {
        public string name;
        public long requestbytesrate;
        public long responsebytesrate;
        public long requestsrate;
        public long responsesrate;
        public long cursrvrconnections;
        public long curclntconnections;

        public static service_stats[] get(nitro_service service) => get_resources<service_stats>(service, "stat", "service");

        public static service_stats get(nitro_service service, string name) => get_resource<service_stats>(service, "stat", "service", name);
    }

    public class servicegroup_stats : base_resource
    {
        public string servicegroupname;
        public string servicetype;

        public static servicegroup_stats[] get(nitro_service service) => get_resources<servicegroup_stats>(service, "stat", "servicegroup");

        public static servicegroup_stats get(nitro_service service, string servicegroupname) => get_resource<servicegroup_stats>(service, "stat", "servicegroup", servicegroupname);
    }

    /// <summary>
    /// A member of a service group, found by group, address and port.
    /// </summary>
    public class servicegroupmember_stats : base_resource
    {
        public string servicegroupname;
        public string ip;
        public int port;
        public long requestbytesrate;
        public long responsebytesrate;
        public long requestsrate;
        public long responsesrate;
        public long cursrvrconnections;
        public long curclntconnections;

        public static servicegroupmember_stats get(nitro_service service, servicegroupmember_stats obj) => get_resource<servicegroupmember_stats>(service, "stat", "servicegroupmember", null,
            arguments("servicegroupname", obj.servicegroupname, "ip", obj.ip, "port", obj.port));
    }
}

namespace com.citrix.netscaler.nitro.resource.stat.lb
{
    public class lbvserver_stats : base_resource
    {
        public string name;
        public string type;
        public string primaryipaddress;
        public ushort primaryport;
        public long actsvcs;
        public long inactsvcs;
        public long requestbytesrate;
        public long responsebytesrate;
        public long curclntconnections;
        public long surgecount;
        public long hitsrate;
        public long vslbhealth;
        public long totspillovers;

        public static lbvserver_stats[] get(nitro_service service) => get_resources<lbvserver_stats>(service, "stat", "lbvserver");
    }
}

namespace com.citrix.netscaler.nitro.resource.stat.vpn
{
    public class vpnvserver_stats : base_resource
    {
        public string name;
        public string state;
        public string primaryipaddress;
        public ushort primaryport;
        public long requestsrate;
        public long responsesrate;
        public long requestbytesrate;
        public long responsebytesrate;

        public static vpnvserver_stats[] get(nitro_service service) => get_resources<vpnvserver_stats>(service, "stat", "vpnvserver");
    }
}

namespace com.citrix.netscaler.nitro.resource.stat.network
{
    public class Interface_stats : base_resource
    {
        public string id;
        public long rxbytesrate;
        public long txbytesrate;

        public static Interface_stats[] get(nitro_service service) => get_resources<Interface_stats>(service, "stat", "Interface");
    }
}

namespace com.citrix.netscaler.nitro.resource.stat.system
{
    public class system_stats : base_resource
    {
        public double? pktcpuusagepcnt;
        public double? memusagepcnt;
        public double? mgmtcpuusagepcnt;
        public string starttime;

        public static system_stats get(nitro_service service) => get_resource<system_stats>(service, "stat", "system");
    }
}

namespace com.citrix.netscaler.nitro.resource.stat.ha
{
    public class hanode_stats : base_resource
    {
        public string hacurstate;
        public string hacurmasterstate;
        public long? hapktrxrate;
        public long? hapkttxrate;
        public long? haerrsyncfailure;

        public static hanode_stats get(nitro_service service) => get_resource<hanode_stats>(service, "stat", "hanode");
    }
}
