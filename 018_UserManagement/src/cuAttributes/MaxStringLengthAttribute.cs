using System;

namespace cuAttributes
{
    /// <summary>
    /// Marks a string member with the longest value the service accepts for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class MaxStringLengthAttribute : Attribute
    {
        public MaxStringLengthAttribute(int length)
        {
            Length = length;
        }

        public int Length { get; }
    }
}
