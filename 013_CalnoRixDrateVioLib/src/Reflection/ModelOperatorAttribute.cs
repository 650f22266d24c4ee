using System;

namespace CalnoRix.DrateVio.Lib.Reflection
{
    /// <summary>
    /// Marks a method of a property model as one of its comparison operators, under the method's
    /// name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ModelOperatorAttribute : Attribute
    {
    }
}
