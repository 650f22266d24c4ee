using System;

namespace CalnoRix.DrateVio.Lib.Reflection
{
    /// <summary>
    /// Marks a class as the property model of template parameters of its value type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PropertyModelAttribute : Attribute
    {
    }
}
