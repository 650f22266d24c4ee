/*
 * Builds getters for a calculated property whose value is read from a named property of the record
 * in a cache creation context, with an optional converter applied. When BuildGetter gets a context
 * that is not a RecordCacheCreationContext, it returns the shared empty getter. Otherwise the
 * nested getter captures the record and reads the source property again each time its value is
 * requested.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
    /// <summary>
    /// This class will enable you to supply a function to convert a property value
    /// from another entity to the value of a calculated property on the current entity.
    /// </summary>
    public class EntityPropertyProjectionGetterBuilder<T> where T : paRecord
    {
        private readonly string _sourceProperty;
        private readonly Func<object, object> _converterFunc;

        public EntityPropertyProjectionGetterBuilder(string sourceProperty,Func<object,object> converterFunc = null)
        {
            this._sourceProperty = sourceProperty;
            this._converterFunc = converterFunc;
        }

        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            if (!(context is RecordCacheCreationContext))
                return EmptyGetter.Empty;
            var recordCtx = (RecordCacheCreationContext)context;
            // If the record is not a T, the as cast yields null, and the getter then returns null
            // instead of failing.
            return new EntityPropertyProjectionGetter(recordCtx.Record as T, _sourceProperty, _converterFunc);
        }

        private class EntityPropertyProjectionGetter : IPropertyGetter
        {
            private readonly T _targetEntity;
            private readonly string _property;
            private readonly Func<object, object> _converterFunc;

            public EntityPropertyProjectionGetter(T targetEntity,string property,Func<Object,Object> converterFunc)
            {
                this._targetEntity = targetEntity;
                this._property = property;
                this._converterFunc = converterFunc;
            }

            public object GetPropertyValue()
            {
                if (this._targetEntity == null)
                    return null;

                // Without a converter the raw source value is returned unchanged; a converter
                // receives that same raw value, which may be null.
                if (_converterFunc !=null)
                    return _converterFunc(this._targetEntity.Properties[_property].Value);

                return this._targetEntity.Properties[_property].Value;
            }
        }
    }
}
