namespace paConsole.UI
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Schema.Properties;
    /// <summary>
    /// Exposes one record as a bindable row by supplying a read-only descriptor for each visible
    /// record field.
    /// </summary>
    public class RecordRow : CustomTypeDescriptor
    {
        private paRecord _record;
        private Dictionary<string, PropertyDescriptor> _PDcache;

        public RecordRow(paRecord record)
        {
            _record = record;
            _PDcache = new Dictionary<string, PropertyDescriptor>();
            // Columns are fixed from the properties present at construction. Properties added to
            // the record later get no descriptor.
            InitializeCache();
        }

        public paRecord Record
        {
            get { return _record; }
        }

        public RecordProperty GetPropertyValue(string name)
        {
            RecordProperty p;

            // A missing name leaves p null, so callers must handle null rather than expect an
            // exception.
            _record.Properties.TryGetValue(name, out p);

            return p;
        }

        private void InitializeCache()
        {
            foreach (RecordProperty p in _record.Properties.Values)
            {
                // Fields flagged DBIgnore or InternalProperty get no descriptor, so they never
                // appear as columns even though GetPropertyValue can still read them.
                if (p.MetaData.DBIgnore || p.MetaData.InternalProperty)
                    continue;

                // Keyed by property name, so if two properties share a name, the later one
                // replaces the earlier and only one column results.
                this._PDcache[p.PropertyName] = new RecordRowProperty(p.PropertyName, p.MetaData);
            }
        }

        /// <summary>Returns the type name of the entity for the query cell row.</summary>
        /// <returns>Returns the type name of the entity</returns>
        public override string GetClassName()
        {
            return (_record.EntityName);
        }

        /// <summary>Gets the descriptors of the mapped properties.</summary>
        /// <returns>The set of property descriptors</returns>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attributes filter is ignored. Every cached descriptor is returned, in dictionary
            // order, as a fresh array, so callers cannot alter the cache.
            PropertyDescriptor[] pds = new PropertyDescriptor[this._PDcache.Count];
            this._PDcache.Values.CopyTo(pds, 0);

            return new PropertyDescriptorCollection(pds);
        }

        /// <summary>Gets the descriptors of the mapped properties.</summary>
        /// <returns>The set of property descriptors</returns>
        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        private class RecordRowProperty : PropertyDescriptor
        {
            ZalriVioFieldDescriptor _Desc;

            /// <summary>Initializes the property descriptor for a record property.</summary>
            public RecordRowProperty(string name, ZalriVioFieldDescriptor Desc)
                : base(name, null)
            {
                _Desc = Desc;
            }

            /// <summary>Gets when the value of a CanResetValue should be reset</summary>
            public override bool CanResetValue(object component) { return false; }

            /// <summary>Record row type</summary>
            public override Type ComponentType
            {
                get
                {
                    return typeof(RecordRow);
                }
            }

            /// <summary>Gets the value as an object from the record property of the row.</summary>
            public override object GetValue(object component)
            {
                // A row whose record lacks this property yields DBNull.Value rather than null, so
                // the grid shows an empty cell. A component that is not a RecordRow makes the cast
                // produce null and the call throw.
                RecordProperty r = (component as RecordRow).GetPropertyValue(this.Name);
                if (r == null)
                    return DBNull.Value;
                else
                    return r.GetDBObject();
            }

            /// <summary>Readonly</summary>
            public override bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>Gets the column type from the field descriptor.</summary>
            public override Type PropertyType
            {
                get
                {
                    return _Desc.ColumnType;
                }
            }

            /// <summary>Resets the value.</summary>
            public override void ResetValue(object component) { }

            /// <summary>Does nothing; the property is read-only.</summary>
            public override void SetValue(object component, object value) {}

            /// <summary>Gets when the value is serializable.</summary>
            public override bool ShouldSerializeValue(object component) { return false; }

            /// <summary>Gets the display name of the property.</summary>
            public override string DisplayName
            {
                get
                {
                    return _Desc.Header;
                }
            }

            /// <summary>Gets description of item</summary>
            public override string Description
            {
                get
                {
                    return _Desc.Description;
                }
            }
        }
    }

    public class ScrollVisibilityChangedEventArgs : EventArgs
    {
        private int _valToAdd;

        public ScrollVisibilityChangedEventArgs() { }

        /// <summary>
        /// Amount carried by the event, set by whoever raises it.
        /// </summary>
        public int ValToAdd
        {
            get { return _valToAdd; }
            set { _valToAdd = value; }
        }
    }

    public class ParentMachineInteractiveOperationsFilter : paConsole.UI.Interactive.MachineInteractiveOperationsFilter
    {
        public ParentMachineInteractiveOperationsFilter(CalnoRix.ZalriVio.Client.paConsoleEngine engine) : base(engine) { }
        public override bool FilterOperation(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation operation)
        {
            // The two listed operation ids are admitted outright. Every other operation falls
            // through to the base machine filter.
            if ((operation.oOperationId.ToString() == "75CBD7CF-3960-4437-A4A4-4655E206D284") || (operation.oOperationId.ToString() == "73480c42-7c32-4dc3-b85a-e3dc4cffb745"))
                return true;

            return base.FilterOperation(operation);
        }
    }

    /// <summary>
    /// Signals that a record looked up in the cache was absent.
    /// </summary>
    public class RecordNotFoundInCacheException : Exception
    {
        public RecordNotFoundInCacheException() { }
    }
}
