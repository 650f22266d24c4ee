using System;

namespace cuAttributes
{
    /// <summary>
    /// Marks a string member that must hold an IP address.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IPAddressAttribute : Attribute
    {
    }
}
