/*
 * Projects one named property of a record of type T into a computed property, with an optional
 * conversion step. The builder holds the source property name and the converter. BuildGetter
 * passes both, along with the record taken from a record-based cache context, to a private
 * projector. The projector looks up the named entry on every read.
 */
using System;
using CalnoRix.ZalriVio.Schema.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    /// <summary>
    /// T limits the records this builder will project; any record that is not a T is treated as
    /// absent.
    /// </summary>
    public class EntityPropertyProjectionGetterBuilder<T> : IPropertyGetterBuilder where T : paRecord
    {
        string _sourceProperty;
        /// <summary>
        /// The converter is optional; when it is null, the raw Value is passed through unchanged.
        /// </summary>
        Func<Object, Object> _converterFunc;
        public EntityPropertyProjectionGetterBuilder(string sourceProperty, Func<Object, Object> converterFunc = null)
        {
            _sourceProperty = sourceProperty;
            _converterFunc = converterFunc;
        }

        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (context is RecordCacheCreationContext rccc)
            {
                // A record that does not match T becomes null here, and the projector then returns
                // null without invoking the converter.
                var record = rccc.Record as T;

                return new EntityPropertyProjector(record, _sourceProperty, _converterFunc);
            }

            return EmptyGetter.Empty;
        }

        private class EntityPropertyProjector : IPropertyGetter
        {
            private T _record;
            string _sourceProperty;
            Func<Object, Object> _converterFunc;

            public EntityPropertyProjector(T record, string sourceProperty, Func<object, object> converterFunc)
            {
                _record = record;
                _sourceProperty = sourceProperty;
                _converterFunc = converterFunc;
            }

            public object GetPropertyValue()
            {
                if (_record == null)
                    return null;

                // When a converter is set, the raw Value goes through it first, and its result
                // becomes the property value.
                if (_converterFunc != null)
                {
                    return _converterFunc(_record.Properties[_sourceProperty].Value);
                }

                return _record.Properties[_sourceProperty].Value;
            }
        }
    }
}
