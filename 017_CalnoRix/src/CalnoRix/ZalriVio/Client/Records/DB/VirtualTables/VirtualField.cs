using CalnoRix.ZalriVio.Schema;
using System;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    /// <summary>
    /// Virtual field implementation
    /// </summary>
    public class VirtualField : IVirtualField
    {
        /// <summary>
        /// Set once at construction; null when the table defined no field with this name.
        /// </summary>
        private Func<object, object> getter;
        /// <summary>
        /// Creates virtual field
        /// </summary>
        /// <param name="source"></param>
        /// <param name="getter"></param>
        public VirtualField(object source, Func<object, object> getter)
        {
            Source = source;
            this.getter = getter;
        }
        public object Source { get; set; }
        /// <summary>
        /// Gets field value
        /// </summary>
        /// <returns></returns>
        public object GetPropertyValue()
        {
            // Evaluated on every call, so the value follows the current state of Source.
            return getter(Source);
        }
        /// <summary>
        /// Writes are ignored, which keeps virtual records read-only.
        /// </summary>
        public void SetPropertyValue(object value)
        {
            //skip setting fields for virtual records
        }
    }
}
