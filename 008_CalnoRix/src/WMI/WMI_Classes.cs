/*
 * Property bags describing a Windows service's configuration, layered so change parameters add two
 * dependency strings to the shared base and install parameters add a service name and defaults;
 * each class only holds values.
 */
namespace CalnoRix.WMI
{
    public class ServiceParamsBase
    {
        public string DisplayName { get; set; }

        public string PathName { get; set; }

        public ServiceType ServiceType { get; set; }

        public ServiceErrorControl ErrorControl { get; set; }

        public ServiceStartMode StartMode { get; set; }

        public bool DesktopInteract { get; set; }

        public string StartName { get; set; }

        public string StartPassword { get; set; }

        public string LoadOrderGroup { get; set; }

        public bool DelayedAutoStart { get; set; }
    }

    public class ChangeServiceParams : ServiceParamsBase
    {
        public string LoadOrderGroupDependencies { get; set; }

        public string ServiceDependencies { get; set; }
    }

    public class ServiceInstallParams : ChangeServiceParams
    {
        /// <summary>
        /// Only these three settings get defaults; all string properties stay null and both
        /// booleans false until a caller sets them.
        /// </summary>
        public ServiceInstallParams()
        {
            ServiceType = ServiceType.OwnProcess;
            ErrorControl = ServiceErrorControl.Ignore;
            StartMode = ServiceStartMode.Manual;
        }

        /// <summary>
        /// Only the install class carries a name, so a ChangeServiceParams instance has no service
        /// name.
        /// </summary>
        public string Name { get; set; }
    }
}
