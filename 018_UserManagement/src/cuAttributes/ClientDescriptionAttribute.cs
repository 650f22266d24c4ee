using System;

namespace cuAttributes
{
    /// <summary>
    /// Marks the member that describes the calling client to the service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ClientDescriptionAttribute : Attribute
    {
    }
}
