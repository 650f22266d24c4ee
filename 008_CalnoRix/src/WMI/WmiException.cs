using System;
using System.Management;

namespace CalnoRix.WMI
{
    /// <summary>
    /// A WMI query of a class on a machine that failed; keeps the machine, the class and the
    /// WMI status, and the failure as the inner exception.
    /// </summary>
    [Serializable]
    public class WmiException : Exception
    {
        public WmiException(ManagementException inner, string machineName, string wmiClass, string description)
            : base($"Failed to read {description} ({wmiClass}) from {machineName}: {inner.Message}", inner)
        {
            MachineName = machineName;
            WmiClass = wmiClass;
            ErrorCode = inner.ErrorCode;
        }

        public string MachineName { get; }

        public string WmiClass { get; }

        public ManagementStatus ErrorCode { get; }
    }
}
