using System;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Describes one column of a schema table: its name, its value type, the roles it plays and
    /// the adapter that converts values for it. Records hold their fields by these descriptors.
    /// </summary>
    public class ZalriVioFieldDescriptor
    {
        private ZalriVioFieldAdapter adapter;

        public ZalriVioFieldDescriptor()
        {
            ColumnType = typeof(string);
            Settings = new FieldSettings();
        }

        public ZalriVioFieldDescriptor(string tableName, string name, Type columnType)
            : this()
        {
            TableName = tableName;
            Name = name;
            ColumnType = columnType ?? typeof(string);
        }

        public string Name { get; set; }

        public string TableName { get; set; }

        public Type ColumnType { get; set; }

        public string Header { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The problem a stressed value of this column points to; where it is empty, the counters
        /// show the Description instead.
        /// </summary>
        public string ProblemDescription { get; set; }

        public string DisplayFormat { get; set; }

        public SchemaRole SchemaRole { get; set; }

        public FieldSettings Settings { get; private set; }

        /// <summary>
        /// Internal properties are kept on the record but are not offered as columns.
        /// </summary>
        public bool InternalProperty { get; set; }

        /// <summary>
        /// Fields that are never written to storage.
        /// </summary>
        public bool DBIgnore { get; set; }

        public bool IsVirtual { get; set; }

        public bool IsIndexed { get; set; }

        /// <summary>
        /// A field that an auxiliary class contributes to the tables that list it.
        /// </summary>
        public bool IsAuxilaryField { get; set; }

        /// <summary>
        /// A field that only feeds an association and never takes the default feed priority.
        /// </summary>
        public bool IsAuxiliaryFeed { get; set; }

        /// <summary>
        /// The descriptor of the auxiliary table this field was copied from.
        /// </summary>
        public ZalriVioFieldDescriptor AuxilaryFieldSource { get; set; }

        public bool ShouldBeTriggered { get; set; }

        public bool UseFormattingOnJsonMapping { get; set; }

        public bool IsAffectConfigurableStressColumn { get; set; }

        public CounterUpdateBehavior CounterUpdateBehavior { get; set; }

        public bool IsInRole(SchemaRole role)
        {
            return (SchemaRole & role) == role;
        }

        public bool IsPrimaryKey
        {
            get { return (SchemaRole & (SchemaRole.Key | SchemaRole.PrimaryKey)) != 0; }
        }

        public bool IsScoringColumn
        {
            get { return IsInRole(SchemaRole.Score); }
        }

        /// <summary>
        /// Counters are the fields whose values are performance data.
        /// </summary>
        public bool IsCounter
        {
            get { return ColumnType != null && typeof(PerfData).IsAssignableFrom(ColumnType); }
        }

        /// <summary>
        /// The adapter set for this field, or the default adapter of its column type.
        /// </summary>
        public ZalriVioFieldAdapter Adapter
        {
            get { return adapter ?? ZalriVioFieldAdapter.GetDefaultAdapter(ColumnType); }
            set { adapter = value; }
        }

        /// <summary>
        /// Builds the getter of a virtual (computed) field; null for stored fields.
        /// </summary>
        internal IPropertyGetterBuilder GetterBuilder { get; set; }

        /// <summary>
        /// A shallow copy with its own settings, so changing the clone's settings does not reach
        /// the original.
        /// </summary>
        public ZalriVioFieldDescriptor Clone()
        {
            var clone = (ZalriVioFieldDescriptor)MemberwiseClone();
            clone.Settings = new FieldSettings(Settings);
            return clone;
        }

        public override string ToString()
        {
            return TableName + "." + Name;
        }
    }
}
