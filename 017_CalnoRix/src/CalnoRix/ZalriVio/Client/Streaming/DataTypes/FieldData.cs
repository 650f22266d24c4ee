/*
 * A name/value pair that can be copied and written out as JSON.
 */
using System;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class FieldData : IFieldData, IValueTypePair, ICloneable
    {
        public FieldData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }

        public virtual object Clone()
        {
            // Clone deep-copies the value only when it implements ICloneable; otherwise the copy
            // refers to the same Value object. The result is always a plain FieldData, so a
            // subclass that does not override this loses its own properties.
            var cloneableValue = Value as ICloneable;
            return cloneableValue != null ? new FieldData(Name, cloneableValue.Clone()) : new FieldData(Name, Value);
        }

        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
