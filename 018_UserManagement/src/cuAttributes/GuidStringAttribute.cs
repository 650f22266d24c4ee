using System;

namespace cuAttributes
{
    /// <summary>
    /// Marks a string member that must hold a GUID.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class GuidStringAttribute : Attribute
    {
    }
}
