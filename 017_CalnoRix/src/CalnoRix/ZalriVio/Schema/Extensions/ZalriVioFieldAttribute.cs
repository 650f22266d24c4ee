/*
 * Marks a property for the schema layer, with an optional alternate name, a header, a description
 * and role flags. Only one may be placed on each property, and it is inherited by overrides.
 */
using System;

namespace CalnoRix.ZalriVio.Schema.Extensions
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class ZalriVioFieldAttribute : Attribute
    {
        private string altName;

        public ZalriVioFieldAttribute()
        {
        }

        /// <summary>
        /// AltName can only be given here; the parameterless form leaves it null.
        /// </summary>
        public ZalriVioFieldAttribute(string altName)
        {
            this.altName = altName;
        }

        public string AltName
        {
            get { return altName; }
        }

        public string Header
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Flags, Header and Description are meant to be set as named arguments in the attribute
        /// usage.
        /// </summary>
        public SchemaRole Flags
        {
            get;
            set;
        }
    }
}
