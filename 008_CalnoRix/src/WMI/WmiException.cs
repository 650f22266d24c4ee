using System;
using System.Management;

namespace CalnoRix.WMI
{
    /// <summary>
    /// A WMI query of a class on a machine that failed; names the machine and the class in its
    /// message and keeps the failure (with its WMI status) as the inner exception.
    /// </summary>
    [Serializable]
    public class WmiException : Exception
    {
        public WmiException(ManagementException inner, string machineName, string wmiClass, string description)
            : base($"Failed to read {description} ({wmiClass}) from {machineName}: {inner.Message}", inner)
        {
        }
    }
}
