// Stands in for the XenAPI record classes of the XenServer SDK (Pool, Host, VM, SR, PBD, VBD, VDI,
// VIF, PIF and the metrics records): the fields the XenServer accessor reads, filled from the
// records a pool master returns, and the calls it makes on them.
using System;
using System.Collections.Generic;

namespace XenAPI
{
    public enum vm_power_state { Halted, Paused, Running, Suspended, unknown }

    public enum vbd_type { CD, Disk, Floppy, unknown }

    public enum on_boot { reset, persist, unknown }

    public enum vm_operations { start, clean_shutdown, hard_shutdown, clean_reboot, hard_reboot, unknown }

    public enum host_allowed_operations { apply_updates, unknown }

    public class Pool : XenObject<Pool>
    {
        public string uuid;
        public string name_label;
        public string name_description;
        public XenRef<Host> master;
        public bool ha_enabled;

        public static Dictionary<XenRef<Pool>, Pool> get_all_records(Session session)
        {
            return session.GetAllRecords<Pool>("pool");
        }
    }

    public class Host : XenObject<Host>
    {
        public string uuid;
        public string name_label;
        public string address;
        public bool enabled;
        public Dictionary<string, string> bios_strings;
        public Dictionary<string, string> cpu_info;
        public Dictionary<string, string> software_version;
        public Dictionary<string, string> other_config;
        public XenRef<Host_metrics> metrics;
        public List<XenRef<PIF>> PIFs;
        public List<XenRef<PBD>> PBDs;

        public static Dictionary<XenRef<Host>, Host> get_all_records(Session session)
        {
            return session.GetAllRecords<Host>("host");
        }

        public static XenRef<Host> get_by_uuid(Session session, string uuid)
        {
            return ByUuid<Host>(session, "host", uuid);
        }

        public static string get_hostname(Session session, string host)
        {
            return session.Call("host.get_hostname", session.opaque_ref, host).ToObject<string>();
        }

        public static void disable(Session session, string host)
        {
            session.Call("host.disable", session.opaque_ref, host);
        }

        public static void enable(Session session, string host)
        {
            session.Call("host.enable", session.opaque_ref, host);
        }

        /// <summary>A UUID that the pool doesn't know answers UUID_INVALID, read here as null.</summary>
        internal static XenRef<T> ByUuid<T>(Session session, string className, string uuid) where T : XenObject<T>
        {
            try
            {
                return new XenRef<T>(session.Call(className + ".get_by_uuid", session.opaque_ref, uuid).ToObject<string>());
            }
            catch (Failure failure) when (failure.ErrorDescription[0] == "UUID_INVALID")
            {
                return null;
            }
        }
    }

    public class Host_metrics : XenObject<Host_metrics>
    {
        public bool live;
        public long memory_total;

        public static Dictionary<XenRef<Host_metrics>, Host_metrics> get_all_records(Session session)
        {
            return session.GetAllRecords<Host_metrics>("host_metrics");
        }
    }

    public class VM : XenObject<VM>
    {
        public string uuid;
        public string name_label;
        public vm_power_state power_state;
        public XenRef<Host> resident_on;
        public XenRef<Host> affinity;
        public List<XenRef<VIF>> VIFs;
        public List<XenRef<VBD>> VBDs;
        public XenRef<VM_guest_metrics> guest_metrics;
        public XenRef<VM_metrics> metrics;
        public Dictionary<string, string> platform;
        public long memory_dynamic_max;
        public long VCPUs_max;
        public bool is_control_domain;
        public bool is_a_template;
        public bool is_a_snapshot;

        public static Dictionary<XenRef<VM>, VM> get_all_records(Session session)
        {
            return session.GetAllRecords<VM>("VM");
        }

        public static XenRef<VM> get_by_uuid(Session session, string uuid)
        {
            return Host.ByUuid<VM>(session, "VM", uuid);
        }

        public static List<vm_operations> get_allowed_operations(Session session, string vm)
        {
            return session.Call("VM.get_allowed_operations", session.opaque_ref, vm).ToObject<List<vm_operations>>(Session.Serializer);
        }

        public static void start(Session session, string vm, bool start_paused, bool force)
        {
            session.Call("VM.start", session.opaque_ref, vm, start_paused, force);
        }

        public static void clean_shutdown(Session session, string vm)
        {
            session.Call("VM.clean_shutdown", session.opaque_ref, vm);
        }

        public static void hard_shutdown(Session session, string vm)
        {
            session.Call("VM.hard_shutdown", session.opaque_ref, vm);
        }

        public static void clean_reboot(Session session, string vm)
        {
            session.Call("VM.clean_reboot", session.opaque_ref, vm);
        }

        public static void hard_reboot(Session session, string vm)
        {
            session.Call("VM.hard_reboot", session.opaque_ref, vm);
        }
    }

    public class VM_metrics : XenObject<VM_metrics>
    {
        public long VCPUs_number;
        public DateTime start_time;

        public static Dictionary<XenRef<VM_metrics>, VM_metrics> get_all_records(Session session)
        {
            return session.GetAllRecords<VM_metrics>("VM_metrics");
        }
    }

    public class VM_guest_metrics : XenObject<VM_guest_metrics>
    {
        public bool PV_drivers_up_to_date;
        public Dictionary<string, string> PV_drivers_version;
        public Dictionary<string, string> networks;

        public static Dictionary<XenRef<VM_guest_metrics>, VM_guest_metrics> get_all_records(Session session)
        {
            return session.GetAllRecords<VM_guest_metrics>("VM_guest_metrics");
        }
    }

    public class SR : XenObject<SR>
    {
        public string uuid;
        public string name_label;
        public string name_description;
        public string type;
        public bool shared;
        public long physical_size;
        public long physical_utilisation;
        public Dictionary<string, string> sm_config;
        public List<XenRef<PBD>> PBDs;

        public static Dictionary<XenRef<SR>, SR> get_all_records(Session session)
        {
            return session.GetAllRecords<SR>("SR");
        }
    }

    public class PBD : XenObject<PBD>
    {
        public string uuid;
        public XenRef<Host> host;
        public XenRef<SR> SR;
        public bool currently_attached;

        public static Dictionary<XenRef<PBD>, PBD> get_all_records(Session session)
        {
            return session.GetAllRecords<PBD>("PBD");
        }
    }

    public class VBD : XenObject<VBD>
    {
        public string uuid;
        public XenRef<VM> VM;
        public XenRef<VDI> VDI;
        public string device;
        public vbd_type type;

        public static Dictionary<XenRef<VBD>, VBD> get_all_records(Session session)
        {
            return session.GetAllRecords<VBD>("VBD");
        }
    }

    public class VDI : XenObject<VDI>
    {
        public string uuid;
        public string name_label;
        public XenRef<SR> SR;
        public long virtual_size;
        public on_boot on_boot;

        public static Dictionary<XenRef<VDI>, VDI> get_all_records(Session session)
        {
            return session.GetAllRecords<VDI>("VDI");
        }
    }

    public class VIF : XenObject<VIF>
    {
        public string uuid;
        public string MAC;

        public static Dictionary<XenRef<VIF>, VIF> get_all_records(Session session)
        {
            return session.GetAllRecords<VIF>("VIF");
        }
    }

    public class PIF : XenObject<PIF>
    {
    }
}
