/*
 * Maps an entity type value to a shared, labelled combo item, choosing between two switch tables
 * according to the console mode flag. Each item is built once in a static field when the class
 * initializes, and GetComboItem hands back that same instance instead of creating a new one.
 * ComboItem<T> pairs a value with display text and an enabled flag, and its ToString yields the
 * text. Any entity type that the active table does not list falls back to the Advanced item, whose
 * value is eEntityType.None.
 */
using CalnoRix.ZalriVio;

namespace paConsole.UI.SBA
{
    /// <summary>
    /// Holds one combo item per supported entity type, plus the lookup that picks among them.
    /// </summary>
    public static class SBAComboItems
    {
        /// <summary>
        /// Each field keeps one instance for the life of the process. The fields are not readonly
        /// and GetComboItem returns them by reference, so reassigning a field or changing Text or
        /// Enabled on a returned item changes what every later caller receives. The field name and
        /// the label can differ: Computers wraps Machine with the text "Machine", and Applications
        /// wraps ProcessGroup with the text "Application".
        /// </summary>
        public static ComboItem<eEntityType> Computers = new ComboItem<eEntityType>(eEntityType.Machine, "Machine");
        public static ComboItem<eEntityType> Sessions = new ComboItem<eEntityType>(eEntityType.Session, "Session");
        public static ComboItem<eEntityType> Processes = new ComboItem<eEntityType>(eEntityType.Process, "Process");
        public static ComboItem<eEntityType> Services = new ComboItem<eEntityType>(eEntityType.Service, "Service");
        public static ComboItem<eEntityType> Folders = new ComboItem<eEntityType>(eEntityType.Folder, "Folder");
        public static ComboItem<eEntityType> Accounts = new ComboItem<eEntityType>(eEntityType.Account, "Account");
        public static ComboItem<eEntityType> Applications = new ComboItem<eEntityType>(eEntityType.ProcessGroup, "Application");
        public static ComboItem<eEntityType> Hosts = new ComboItem<eEntityType>(eEntityType.Hosts, "Host");
        public static ComboItem<eEntityType> Datastores = new ComboItem<eEntityType>(eEntityType.Datastore, "Datastores");
        public static ComboItem<eEntityType> DSHAs = new ComboItem<eEntityType>(eEntityType.DSHA, "Datastores on Hosts");
        public static ComboItem<eEntityType> vDisks = new ComboItem<eEntityType>(eEntityType.VDisk, "Virtual Disks");
        public static ComboItem<eEntityType> LogicalDisks = new ComboItem<eEntityType>(eEntityType.LogicalDisk, "Logical Disks");
        public static ComboItem<eEntityType> FsLogixDisks = new ComboItem<eEntityType>(eEntityType.FsLogixDisk, "FSLogix Disks");
        public static ComboItem<eEntityType> NetScalers = new ComboItem<eEntityType>(eEntityType.NetScaler, "NetScalers");
        public static ComboItem<eEntityType> LoadBalancer = new ComboItem<eEntityType>(eEntityType.LoadBalancer, "Load Balancers");
        public static ComboItem<eEntityType> LBService = new ComboItem<eEntityType>(eEntityType.LBService, "LB Services");
        public static ComboItem<eEntityType> LBServiceGroup = new ComboItem<eEntityType>(eEntityType.LBServiceGroup, "LB Services Groups");
        public static ComboItem<eEntityType> HDXSession = new ComboItem<eEntityType>(eEntityType.HDXSession, "HDX Sessions");
        public static ComboItem<eEntityType> Gateway = new ComboItem<eEntityType>(eEntityType.Gateway, "Gateways");
        public static ComboItem<eEntityType> STA = new ComboItem<eEntityType>(eEntityType.STA, "STAs");
        public static ComboItem<eEntityType> NIC = new ComboItem<eEntityType>(eEntityType.NIC, "NICs");
        /// <summary>
        /// Carries eEntityType.None and is the fallback for both switch tables, so
        /// GetComboItem(eEntityType.None) also returns this item through the default branch.
        /// </summary>
        public static ComboItem<eEntityType> Advanced = new ComboItem<eEntityType>(eEntityType.None, "Advanced");
        public static ComboItem<eEntityType> AvdWorkspaces = new ComboItem<eEntityType>(eEntityType.AvdWorkspace, "AVD Workspaces");
        public static ComboItem<eEntityType> AvdHostPools = new ComboItem<eEntityType>(eEntityType.AvdHostPool, "AVD Host Pools");
        public static ComboItem<eEntityType> AvdApplicationGroups = new ComboItem<eEntityType>(eEntityType.AvdApplicationGroup, "AVD Application Groups");
        public static ComboItem<eEntityType> RegistrationFailureEvents = new ComboItem<eEntityType>(eEntityType.RegistrationFailureEvents, "CVAD Registration Failure Events");
        public static ComboItem<eEntityType> RegistrationFailureIncidents = new ComboItem<eEntityType>(eEntityType.RegistrationFailureIncident, "CVAD Registration Failure Incidents");
        public static ComboItem<eEntityType> Uags = new ComboItem<eEntityType>(eEntityType.Uag, "UAGs");
        public static ComboItem<eEntityType> GPUs = new ComboItem<eEntityType>(eEntityType.Gpu, "GPUs");
        public static ComboItem<eEntityType> VGPUs = new ComboItem<eEntityType>(eEntityType.VGpu, "vGPUs");

        /// <summary>
        /// Resolves an entity type to its shared item by a plain switch, with no dictionary and no
        /// allocation. It never throws and never returns null, because every unmatched value ends
        /// in a default branch.
        /// </summary>
        public static ComboItem<eEntityType> GetComboItem(eEntityType atomicEntity)
        {
            // The flag is read on every call rather than cached. If
            // ConsoleEdition.IsConsoleInCuForVirtualServersMode changes between calls, the same
            // input can therefore yield different items.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                switch (atomicEntity)
                {
                    case eEntityType.Machine:
                        return Computers;
                    case eEntityType.Session:
                        return Sessions;
                    case eEntityType.Service:
                        return Services;
                    case eEntityType.Process:
                        return Processes;
                    case eEntityType.Account:
                        return Accounts;
                    case eEntityType.Folder:
                        return Folders;
                    case eEntityType.ProcessGroup:
                        return Applications;
                    case eEntityType.Datastore:
                        return Datastores;
                    case eEntityType.Hosts:
                        return Hosts;
                    case eEntityType.DSHA:
                        return DSHAs;
                    case eEntityType.LogicalDisk:
                        return LogicalDisks;
                    case eEntityType.VDisk:
                        return vDisks;
                    case eEntityType.FsLogixDisk:
                        return FsLogixDisks;
                    case eEntityType.NetScaler:
                        return NetScalers;
                    case eEntityType.LoadBalancer:
                        return LoadBalancer;
                    case eEntityType.LBService:
                        return LBService;
                    case eEntityType.LBServiceGroup:
                        return LBServiceGroup;
                    case eEntityType.HDXSession:
                        return HDXSession;
                    case eEntityType.Gateway:
                        return Gateway;
                    case eEntityType.STA:
                        return STA;
                    case eEntityType.NIC:
                        return NIC;
                    case eEntityType.AvdWorkspace:
                        return AvdWorkspaces;
                    case eEntityType.AvdHostPool:
                        return AvdHostPools;
                    case eEntityType.AvdApplicationGroup:
                        return AvdApplicationGroups;
                    case eEntityType.RegistrationFailureEvents:
                        return RegistrationFailureEvents;
                    case eEntityType.RegistrationFailureIncident:
                        return RegistrationFailureIncidents;
                    case eEntityType.Uag:
                        return Uags;
                    case eEntityType.Gpu:
                        return GPUs;
                    case eEntityType.VGpu:
                        return VGPUs;
                    // Any value not listed above lands here and returns Advanced, including None
                    // and any enum member added later without a matching case.
                    default:
                        return Advanced;
                }
            }
            else
            {
                // This table omits Session, Account and HDXSession. For example,
                // GetComboItem(eEntityType.Session) returns Sessions when the flag is false but
                // Advanced when it is true. The Sessions, Accounts and HDXSession fields can still
                // be read directly in this mode. Every other case maps to the same item as in the
                // first table.
                switch (atomicEntity)
                {
                    case eEntityType.Machine:
                        return Computers;
                    case eEntityType.Process:
                        return Processes;
                    case eEntityType.Service:
                        return Services;
                    case eEntityType.Folder:
                        return Folders;
                    case eEntityType.Datastore:
                        return Datastores;
                    case eEntityType.Hosts:
                        return Hosts;
                    case eEntityType.ProcessGroup:
                        return Applications;
                    case eEntityType.DSHA:
                        return DSHAs;
                    case eEntityType.LogicalDisk:
                        return LogicalDisks;
                    case eEntityType.VDisk:
                        return vDisks;
                    case eEntityType.FsLogixDisk:
                        return FsLogixDisks;
                    case eEntityType.NetScaler:
                        return NetScalers;
                    case eEntityType.LoadBalancer:
                        return LoadBalancer;
                    case eEntityType.LBService:
                        return LBService;
                    case eEntityType.LBServiceGroup:
                        return LBServiceGroup;
                    case eEntityType.Gateway:
                        return Gateway;
                    case eEntityType.STA:
                        return STA;
                    case eEntityType.NIC:
                        return NIC;
                    case eEntityType.AvdWorkspace:
                        return AvdWorkspaces;
                    case eEntityType.AvdHostPool:
                        return AvdHostPools;
                    case eEntityType.AvdApplicationGroup:
                        return AvdApplicationGroups;
                    case eEntityType.RegistrationFailureEvents:
                        return RegistrationFailureEvents;
                    case eEntityType.RegistrationFailureIncident:
                        return RegistrationFailureIncidents;
                    case eEntityType.Uag:
                        return Uags;
                    case eEntityType.Gpu:
                        return GPUs;
                    case eEntityType.VGpu:
                        return VGPUs;
                    // Same fallback as the first table, and it also catches the three entity types
                    // this table leaves out.
                    default:
                        return Advanced;
                }
            }
        }
    }

    /// <summary>
    /// Generic value-and-label wrapper with no constraint on T. It does not override Equals or
    /// GetHashCode, so two items holding the same value and text compare unequal unless they are
    /// the same instance. Lookups that match by equality therefore depend on reusing the shared
    /// static fields.
    /// </summary>
    public class ComboItem<T>
    {
        /// <summary>
        /// Backing storage for the three properties. None of them has validation or change
        /// notification.
        /// </summary>
        private T _value;
        private string _text;
        private bool _enabled;

        /// <summary>
        /// Accepts any text, including null, without checking it. A null text makes ToString return
        /// null.
        /// </summary>
        public ComboItem(T value, string text)
        {
            Value = value;
            Text = text;
            // Every item starts enabled. Nothing in this class reads Enabled, so any effect of the
            // flag depends on whoever displays the item.
            Enabled = true;
        }

        /// <summary>
        /// Value is settable after construction. Changing it on a shared static item changes what
        /// GetComboItem returns for that item, although the switch still selects the item by the
        /// case label rather than by Value.
        /// </summary>
        public T Value { get { return _value; } set { _value = value; } }
        public string Text { get { return _text; } set { _text = value; } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>
        /// Returns Text, so a list that shows items through ToString displays the label rather than
        /// the enum name. For example, it shows "Datastores on Hosts" for DSHA and "LB Services
        /// Groups" for LBServiceGroup.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
