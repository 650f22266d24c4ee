/*
 * Declares three attribute types that hold only settable values and run no logic: one for classes
 * that names a property to include, one for methods with a title, description and image index, and
 * one for properties with a display name.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Attributes
{
    /// <summary>
    /// AllowMultiple lets one class carry several instances, and Inherited makes them visible on
    /// derived classes when attributes are looked up with inheritance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class MeasureClassAttribute : Attribute
    {
        public MeasureClassAttribute()
        {
        }

        public string IncludeProperty { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class InteractiveOperationAttribute : Attribute
    {
        public InteractiveOperationAttribute()
        {
        }

        public string Title { get; set; }

        public string Description { get; set; }
        public int ImageIndex { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class MeasureAttribute : Attribute
    {
        public MeasureAttribute()
        {
        }

        public string sDisplayName { get; set; }
    }
}
