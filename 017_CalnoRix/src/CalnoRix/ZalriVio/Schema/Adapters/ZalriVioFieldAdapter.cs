using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Converts values for the fields of one kind: the first value of a new property, updates,
    /// the form stored or sent, and the parsing of filter expressions.
    /// </summary>
    public abstract class ZalriVioFieldAdapter
    {
        protected static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly DefaultFieldAdapter defaultAdapter = new DefaultFieldAdapter();
        private static readonly Dictionary<Type, ZalriVioFieldAdapter> defaultAdapters = new Dictionary<Type, ZalriVioFieldAdapter>
        {
            { typeof(DateTime), new DateTimeFieldAdapter() },
            { typeof(bool), new BooleanFieldAdapter(false) },
        };
        private static readonly PerfDataFieldAdapter perfDataAdapter = new PerfDataFieldAdapter();

        /// <summary>
        /// The adapter of a column type when a field sets none.
        /// </summary>
        public static ZalriVioFieldAdapter GetDefaultAdapter(Type columnType)
        {
            if (columnType != null)
            {
                if (typeof(PerfData).IsAssignableFrom(columnType))
                {
                    return perfDataAdapter;
                }
                ZalriVioFieldAdapter adapter;
                if (defaultAdapters.TryGetValue(Nullable.GetUnderlyingType(columnType) ?? columnType, out adapter))
                {
                    return adapter;
                }
            }
            return defaultAdapter;
        }

        /// <summary>
        /// An instance of the type made with its parameterless constructor; null for types
        /// without one.
        /// </summary>
        public static object CreateTypeInstance(Type type)
        {
            if (type == null || type.IsAbstract || type.IsInterface || type == typeof(string))
            {
                return null;
            }
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor == null ? null : ctor.Invoke(null);
        }

        public virtual Type GetDataType(ZalriVioFieldDescriptor field)
        {
            return field.ColumnType;
        }

        /// <summary>
        /// The value a new property starts with: the default of a value type, null otherwise.
        /// </summary>
        public virtual object CreateCacheObject(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            Type type = fieldDescriptor.ColumnType;
            return type != null && type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// The value converted to the field's type. Throws when it cannot be converted.
        /// </summary>
        public virtual object ConvertDataType(object value, ZalriVioFieldDescriptor field)
        {
            return PropertyUpdate.ConvertValue(value, GetDataType(field));
        }

        /// <summary>
        /// Sets the converted value. An equal value, or one that cannot be converted to the
        /// field's type, leaves the property as it was and reports no update.
        /// </summary>
        public virtual PropertyUpdateResult UpdateValue(RecordProperty property, object value, PropertyUpdateType updateType, PropertyUpdateContext context)
        {
            object converted;
            try
            {
                converted = ConvertDataType(value, property.MetaData);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                logger.WarnFormat("Value '{0}' does not fit field {1} of type {2}", value, property.MetaData, GetDataType(property.MetaData));
                return PropertyUpdateResult.NoUpdate;
            }

            object oldValue = property.Value;
            if (Equals(oldValue, converted))
            {
                return PropertyUpdateResult.NoUpdate;
            }
            property.Value = converted;
            return new PropertyUpdateResult(converted, oldValue);
        }

        public virtual object PrepareValueForSerialization(object value, ZalriVioFieldDescriptor field)
        {
            return value;
        }

        public virtual object PrepareValueAfterDeserialization(object value, ZalriVioFieldDescriptor field)
        {
            return value == null ? null : ConvertDataType(value, field);
        }

        public virtual object GetDBObject(RecordProperty property)
        {
            return GetDBObject(property.MetaData, property.Value);
        }

        public virtual object GetDBObject(ZalriVioFieldDescriptor metaData, object value)
        {
            return value;
        }

        public virtual object FormatIncidentProperty(RecordProperty property)
        {
            return property.Value;
        }

        /// <summary>
        /// A value the server reports for an incident, in the field's type.
        /// </summary>
        public virtual object ParseIncidentProperty(object serverValue)
        {
            return serverValue;
        }

        protected virtual object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
        {
            return ConvertDataType(expressionTerm, fieldDescriptor);
        }

        /// <summary>
        /// Compares a value with a filter term parsed for the field. False when either side
        /// cannot be compared.
        /// </summary>
        public virtual bool CompareSimpleExpression(string expressionTerm, object value, ZalriVioFieldDescriptor fieldDescriptor, out int result)
        {
            result = 0;
            object term;
            try
            {
                term = ParseExpressionObject(expressionTerm, fieldDescriptor);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
            if (value == null || term == null)
            {
                result = value == null ? (term == null ? 0 : -1) : 1;
                return true;
            }
            var comparable = value as IComparable;
            if (comparable == null || value.GetType() != term.GetType())
            {
                return false;
            }
            result = comparable.CompareTo(term);
            return true;
        }

        /// <summary>
        /// Orders a value against a parsed filter term: null before anything else, then the
        /// value's own ordering.
        /// </summary>
        protected virtual int CompareExpressionObjects(object value, object expressionObject)
        {
            if (value == null)
            {
                return expressionObject == null ? 0 : -1;
            }
            if (expressionObject == null)
            {
                return 1;
            }
            return ((IComparable)value).CompareTo(expressionObject);
        }

        /// <summary>
        /// The update that carries the value of this field over the wire.
        /// </summary>
        public virtual PropertyUpdate CreateSpecificUpdate(ZalriVioFieldDescriptor field, IPropertyUpdateFactory factory, string propName, object value)
        {
            var update = factory.GetPropertyUpdateByType(GetDataType(field));
            update.PropertyName = propName;
            update.SetValue(value);
            return update;
        }

        /// <summary>
        /// A new, empty property of the field.
        /// </summary>
        public virtual RecordProperty CreateProperty(ZalriVioFieldDescriptor field)
        {
            return new RecordProperty(field);
        }

        public virtual void DisposePropertyValue(RecordProperty property)
        {
            var disposable = property.Value as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
