// Stands in for the NITRO SDK: the configuration resources (/nitro/v1/config) that 027_NetScaler
// reads, enables, disables and ends, with the fields it uses.
using com.citrix.netscaler.nitro.resource.Base;
using com.citrix.netscaler.nitro.service;
using Newtonsoft.Json.Linq;

namespace com.citrix.netscaler.nitro.resource.config.basic
{
    public class vserver : base_resource
    {
        public static base_response enable(nitro_service client, string name) => perform(client, "vserver", "enable", new JObject { ["name"] = name });

        public static base_response disable(nitro_service client, string name) => perform(client, "vserver", "disable", new JObject { ["name"] = name });
    }

    public class service : base_resource
    {
        public static base_response enable(nitro_service client, string name) => perform(client, "service", "enable", new JObject { ["name"] = name });

        public static base_response disable(nitro_service client, string name) => perform(client, "service", "disable", new JObject { ["name"] = name });
    }

    public class servicegroup : base_resource
    {
        public string servicegroupname;
        public string state;
        public string servicegroupeffectivestate;

        public static servicegroup get(nitro_service service, string servicegroupname) => get_resource<servicegroup>(service, "config", "servicegroup", servicegroupname);

        public static base_response enable(nitro_service client, string servicegroupname) => perform(client, "servicegroup", "enable", new JObject { ["servicegroupname"] = servicegroupname });

        public static base_response disable(nitro_service client, string servicegroupname) => perform(client, "servicegroup", "disable", new JObject { ["servicegroupname"] = servicegroupname });
    }
}

namespace com.citrix.netscaler.nitro.resource.config.lb
{
    public class lbvserver : base_resource
    {
        public string name;
        public string curstate;
        public string lbmethod;

        public static lbvserver[] get(nitro_service service) => get_resources<lbvserver>(service, "config", "lbvserver");

        public static lbvserver get(nitro_service service, string name) => get_resource<lbvserver>(service, "config", "lbvserver", name);
    }

    public class lbvserver_servicegroup_binding : base_resource
    {
        public string servicegroupname;
        public string servicename;

        public static lbvserver_servicegroup_binding[] get(nitro_service service, string name) => get_resources<lbvserver_servicegroup_binding>(service, "config", "lbvserver_servicegroup_binding", name);
    }

    public class lbvserver_servicegroupmember_binding : base_resource
    {
        public string servicegroupname;
        public string ipv46;
        public int? port;
        public string servicetype;
        public string curstate;

        public static lbvserver_servicegroupmember_binding[] get(nitro_service service, string name) => get_resources<lbvserver_servicegroupmember_binding>(service, "config", "lbvserver_servicegroupmember_binding", name);
    }

    public class lbvserver_service_binding : base_resource
    {
        public string servicename;
        public string servicetype;
        public string curstate;

        public static lbvserver_service_binding[] get(nitro_service service, string name) => get_resources<lbvserver_service_binding>(service, "config", "lbvserver_service_binding", name);
    }
}

namespace com.citrix.netscaler.nitro.resource.config.ha
{
    public class hanode : base_resource
    {
        public string ipaddress;
        public string hasync;
        public string haprop;

        public static hanode[] get(nitro_service service) => get_resources<hanode>(service, "config", "hanode");
    }
}

namespace com.citrix.netscaler.nitro.resource.config.ns
{
    public class nshardware : base_resource
    {
        public string host;

        public static nshardware get(nitro_service service) => get_resource<nshardware>(service, "config", "nshardware");
    }

    public class nsconfig : base_resource
    {
        public string timezone;
        public string lastconfigchangedtime;
        public string lastconfigsavetime;
        public bool? configchanged;

        public static nsconfig get(nitro_service service) => get_resource<nsconfig>(service, "config", "nsconfig");
    }

    public class nsversion : base_resource
    {
        public string version;

        public static nsversion get(nitro_service service) => get_resource<nsversion>(service, "config", "nsversion");
    }
}

namespace com.citrix.netscaler.nitro.resource.config.system
{
    public class systemfile_args
    {
        public string filelocation;
    }

    /// <summary>
    /// A file of the appliance; filemode is set for directories.
    /// </summary>
    public class systemfile : base_resource
    {
        public string filename;
        public string[] filemode;

        public static systemfile[] get(nitro_service service, systemfile_args args) => get_resources<systemfile>(service, "config", "systemfile", null, arguments("filelocation", args.filelocation));
    }
}

namespace com.citrix.netscaler.nitro.resource.config.authentication
{
    public class authenticationldappolicy : base_resource
    {
        public string name;
        public string reqaction;

        public static authenticationldappolicy[] get(nitro_service service) => get_resources<authenticationldappolicy>(service, "config", "authenticationldappolicy");

        public static authenticationldappolicy get(nitro_service service, string name) => get_resource<authenticationldappolicy>(service, "config", "authenticationldappolicy", name);
    }

    public class authenticationldapaction : base_resource
    {
        public string name;
        public string serverip;
        public int? serverport;
        public string ldapbinddn;

        public static authenticationldapaction[] get(nitro_service service) => get_resources<authenticationldapaction>(service, "config", "authenticationldapaction");

        public static authenticationldapaction get(nitro_service service, string name) => get_resource<authenticationldapaction>(service, "config", "authenticationldapaction", name);
    }
}

namespace com.citrix.netscaler.nitro.resource.config.ssl
{
    public class sslvserver_sslcertkey_binding : base_resource
    {
        public string certkeyname;

        public static sslvserver_sslcertkey_binding[] get(nitro_service service, string vservername) => get_resources<sslvserver_sslcertkey_binding>(service, "config", "sslvserver_sslcertkey_binding", vservername);
    }

    public class sslcertkey : base_resource
    {
        public string certkey;
        public string clientcertnotafter;
        public int? daystoexpiration;

        public static sslcertkey[] get(nitro_service service) => get_resources<sslcertkey>(service, "config", "sslcertkey");

        public static sslcertkey get(nitro_service service, string certkey) => get_resource<sslcertkey>(service, "config", "sslcertkey", certkey);
    }
}

namespace com.citrix.netscaler.nitro.resource.config.vpn
{
    public class vpnvserver : base_resource
    {
        public string name;
        public uint? curaaausers;

        public static vpnvserver[] get(nitro_service service) => get_resources<vpnvserver>(service, "config", "vpnvserver");

        public static vpnvserver get(nitro_service service, string name) => get_resource<vpnvserver>(service, "config", "vpnvserver", name);

        public static base_response enable(nitro_service client, string name) => perform(client, "vpnvserver", "enable", new JObject { ["name"] = name });

        public static base_response disable(nitro_service client, string name) => perform(client, "vpnvserver", "disable", new JObject { ["name"] = name });
    }

    /// <summary>
    /// An ICA connection through the gateway.
    /// </summary>
    public class vpnicaconnection : base_resource
    {
        public string username;
        public string domain;
        public string srcip;
        public ushort? srcport;
        public string destip;
        public ushort? destport;

        public static vpnicaconnection[] get(nitro_service service) => get_resources<vpnicaconnection>(service, "config", "vpnicaconnection");

        public static base_response kill(nitro_service client, vpnicaconnection resource) => perform(client, "vpnicaconnection", "kill", new JObject { ["username"] = resource.username });
    }

    public class vpnvserver_authenticationldappolicy_binding : base_resource
    {
        public string policy;

        public static vpnvserver_authenticationldappolicy_binding[] get(nitro_service service, string name) => get_resources<vpnvserver_authenticationldappolicy_binding>(service, "config", "vpnvserver_authenticationldappolicy_binding", name);
    }

    public class vpnvserver_vpnsessionpolicy_binding : base_resource
    {
        public string policy;
        public uint? priority;

        public static vpnvserver_vpnsessionpolicy_binding[] get(nitro_service service, string name) => get_resources<vpnvserver_vpnsessionpolicy_binding>(service, "config", "vpnvserver_vpnsessionpolicy_binding", name);
    }

    public class vpnvserver_staserver_binding : base_resource
    {
        public string staserver;
        public string staauthid;

        public static vpnvserver_staserver_binding[] get(nitro_service service, string name) => get_resources<vpnvserver_staserver_binding>(service, "config", "vpnvserver_staserver_binding", name);
    }

    public class vpnsessionpolicy : base_resource
    {
        public string name;
        public string action;

        public static vpnsessionpolicy[] get(nitro_service service) => get_resources<vpnsessionpolicy>(service, "config", "vpnsessionpolicy");

        public static vpnsessionpolicy get(nitro_service service, string name) => get_resource<vpnsessionpolicy>(service, "config", "vpnsessionpolicy", name);
    }

    public class vpnsessionaction : base_resource
    {
        public string name;
        public string wihome;
        public string ntdomain;
        public string icaproxy;

        public static vpnsessionaction[] get(nitro_service service) => get_resources<vpnsessionaction>(service, "config", "vpnsessionaction");

        public static vpnsessionaction get(nitro_service service, string name) => get_resource<vpnsessionaction>(service, "config", "vpnsessionaction", name);
    }
}
