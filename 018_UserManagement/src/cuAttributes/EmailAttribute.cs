using System;

namespace cuAttributes
{
    /// <summary>
    /// Marks a string member that must hold an e-mail address.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class EmailAttribute : Attribute
    {
    }
}
