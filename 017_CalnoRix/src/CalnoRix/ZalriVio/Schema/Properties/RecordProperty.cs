using System;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// One field of a record, held by its schema descriptor. A stored property keeps its value; a
    /// virtual property reads it through its getter each time.
    /// </summary>
    public class RecordProperty
    {
        private object value;

        public RecordProperty(ZalriVioFieldDescriptor metaData)
        {
            MetaData = metaData;
        }

        public ZalriVioFieldDescriptor MetaData { get; private set; }

        public string PropertyName
        {
            get { return MetaData.Name; }
        }

        internal IPropertyGetter Getter { get; set; }

        public object Value
        {
            get { return Getter != null ? Getter.GetPropertyValue() : value; }
            set { this.value = value; }
        }

        public bool IsIndexed
        {
            get { return MetaData.IsIndexed; }
        }

        /// <summary>
        /// Stored properties hold values; virtual ones compute them.
        /// </summary>
        public bool IsValueProperty()
        {
            return Getter == null;
        }

        public string GetStringValue()
        {
            object current = Value;
            return current == null ? string.Empty : current.ToString();
        }

        /// <summary>
        /// The value as T: converted when it is of another type, default(T) when it is null.
        /// </summary>
        public T GetProeprtyData<T>()
        {
            object current = Value;
            if (current == null)
            {
                return default(T);
            }
            return (T)PropertyUpdate.ConvertValue(current, typeof(T));
        }

        public object GetDBObject()
        {
            return MetaData.Adapter.GetDBObject(this);
        }

        /// <summary>
        /// Hands a new value to the field's adapter, which decides whether and how it changes
        /// this property.
        /// </summary>
        public PropertyUpdateResult RecieveInformationUpdate(object newValue, PropertyUpdateContext context)
        {
            if (!IsValueProperty())
            {
                return PropertyUpdateResult.NoUpdate;
            }
            return MetaData.Adapter.UpdateValue(this, newValue, PropertyUpdateType.InformationUpdate, context);
        }

        /// <summary>
        /// Sets the stored value directly, without the field's adapter.
        /// </summary>
        public void UpdateValue(object newValue)
        {
            Value = newValue;
        }

        public override string ToString()
        {
            return PropertyName + "=" + GetStringValue();
        }
    }
}
