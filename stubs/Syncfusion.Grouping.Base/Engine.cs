// Stands in for the grouping engine of the Syncfusion grid (namespace Syncfusion.Grouping): a table
// of records over a bound list (an IList, IListSource or DataTable); each record reads its fields
// through the list's property descriptors. The kinds of its elements (DisplayElementKind) are in the grouping grid's namespace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    /// <summary>What an element of a table shows (declared in the grouping grid's namespace, where its callers look for it).</summary>
    public enum DisplayElementKind { None, Header, Record }
}

namespace Syncfusion.Grouping
{
    public enum EngineCounters { YAmount, FilteredRecords, All }

    public delegate void SelectedRecordsChangedEventHandler(object sender, SelectedRecordsChangedEventArgs e);

    /// <summary>How the selected records changed: one added, one removed, or all cleared.</summary>
    public enum SelectedRecordsChangedType { Add, Remove, Clear }

    public class SelectedRecordsChangedEventArgs : EventArgs
    {
        public SelectedRecordsChangedEventArgs(Table table, Record record) : this(table, record, SelectedRecordsChangedType.Add) { }
        public SelectedRecordsChangedEventArgs(Table table, Record record, SelectedRecordsChangedType action)
        {
            Table = table;
            Record = record;
            Action = action;
            SelectedRecord = record == null ? null : new SelectedRecord(record);
        }
        public Table Table { get; }
        public Record Record { get; }
        public SelectedRecordsChangedType Action { get; }
        /// <summary>The record added or removed; null when the selection was cleared.</summary>
        public SelectedRecord SelectedRecord { get; }
    }

    /// <summary>How a list changed: an item inserted, removed or changed, or the whole list reset.</summary>
    public enum ListPropertyChangedType { Insert, Remove, ItemChanged, Refresh }

    public delegate void ListPropertyChangedEventHandler(object sender, ListPropertyChangedEventArgs e);

    /// <summary>A change of a list of descriptors: what happened, at which index, to which item.</summary>
    public class ListPropertyChangedEventArgs : EventArgs
    {
        public ListPropertyChangedEventArgs(ListPropertyChangedType action, int index, object item) { Action = action; Index = index; Item = item; }
        public ListPropertyChangedType Action { get; }
        public int Index { get; }
        public object Item { get; }
    }

    /// <summary>An element of a table.</summary>
    public abstract class Element
    {
        protected Element(Table parentTable) { ParentTable = parentTable; }
        public Table ParentTable { get; }
        /// <summary>The bound item of a record; other elements (captions, headers) have none.</summary>
        public virtual object GetData() => null;
        /// <summary>What the element shows.</summary>
        public virtual DisplayElementKind Kind => DisplayElementKind.None;
        /// <summary>How deep in the groups the element lies; the stand-in groups nothing, so 0.</summary>
        public int GroupLevel => 0;
        public bool IsRecord() => this is Record;
        public static bool IsRecord(Element element) => element is Record;
        /// <summary>The record of the element: itself when it is one, else null.</summary>
        public Record GetRecord() => this as Record;
    }

    /// <summary>The column header row of a table.</summary>
    public class ColumnHeaderElement : Element
    {
        public ColumnHeaderElement(Table parentTable) : base(parentTable) { }
        public override DisplayElementKind Kind => DisplayElementKind.Header;
    }

    /// <summary>A record: one item of the bound list.</summary>
    public class Record : Element
    {
        private readonly object _data;

        public Record(Table parentTable, object data) : base(parentTable) { _data = data; }

        /// <summary>The bound item itself.</summary>
        public override object GetData() => _data;
        public override DisplayElementKind Kind => DisplayElementKind.Record;

        /// <summary>The row of the grid that shows this record; -1 when no grid shows it.</summary>
        public int GetRowIndex() => ParentTable.RowIndexOf?.Invoke(this) ?? -1;

        /// <summary>The value of a field (a property or column of the bound item).</summary>
        public object GetValue(string fieldName)
        {
            PropertyDescriptor property = ParentTable.Properties.Find(fieldName, true);
            if (property == null) throw new ArgumentException("No field named " + fieldName, nameof(fieldName));
            return property.GetValue(_data);
        }

        public override string ToString() => _data?.ToString() ?? "";
    }

    /// <summary>The records of a table, in the order of the list.</summary>
    public class RecordsInTableCollection : IEnumerable<Record>
    {
        private readonly List<Record> _records;
        internal RecordsInTableCollection(List<Record> records) { _records = records; }
        public int Count => _records.Count;
        public Record this[int index] => _records[index];
        public int IndexOf(Record record) => _records.IndexOf(record);
        public bool Contains(Record record) => _records.Contains(record);
        public IEnumerator<Record> GetEnumerator() => _records.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A selected record of a table.</summary>
    public class SelectedRecord
    {
        public SelectedRecord(Record record) { Record = record; }
        public Record Record { get; }
    }

    /// <summary>The selected records of a table.</summary>
    public class SelectedRecordsCollection : IEnumerable<SelectedRecord>
    {
        private readonly List<Record> _records = new List<Record>();
        private readonly Table _table;
        internal SelectedRecordsCollection(Table table) { _table = table; }
        internal List<Record> Items => _records;
        public int Count => _records.Count;
        /// <summary>Selects one more record (raising the table's SelectedRecordsChanged).</summary>
        public void Add(Record record)
        {
            if (record == null || _records.Contains(record)) return;
            _records.Add(record);
            _table.OnSelectedRecordsChanged(record, SelectedRecordsChangedType.Add);
        }
        public void Remove(Record record)
        {
            if (!_records.Remove(record)) return;
            _table.OnSelectedRecordsChanged(record, SelectedRecordsChangedType.Remove);
        }
        /// <summary>Selects no record (raising the table's SelectedRecordsChanged when some were).</summary>
        public void Clear()
        {
            if (_records.Count == 0) return;
            _records.Clear();
            _table.OnSelectedRecordsChanged(null, SelectedRecordsChangedType.Clear);
        }
        public SelectedRecord this[int index] => new SelectedRecord(_records[index]);
        public bool Contains(Record record) => _records.Contains(record);
        public void CopyTo(SelectedRecord[] array, int index) { foreach (SelectedRecord selected in this) array[index++] = selected; }
        public IEnumerator<SelectedRecord> GetEnumerator() => _records.Select(r => new SelectedRecord(r)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A table of records built from a data source.</summary>
    public class Table
    {
        private readonly List<Record> _records = new List<Record>();

        public Table(string name)
        {
            Name = name;
            Records = new RecordsInTableCollection(_records);
            SelectedRecords = new SelectedRecordsCollection(this);
        }

        public event SelectedRecordsChangedEventHandler SelectedRecordsChanged;

        public string Name { get; }
        public RecordsInTableCollection Records { get; }
        public RecordsInTableCollection FilteredRecords => Records;
        public SelectedRecordsCollection SelectedRecords { get; }
        /// <summary>The elements shown, one a row: set by the grid that shows the table (its column header, then its records in
        /// the order shown); without a grid, the records.</summary>
        public IList<Element> Elements => ElementsShown?.Invoke() ?? _records.Cast<Element>().ToList();
        public Func<IList<Element>> ElementsShown { get; set; }
        /// <summary>Marks the records as to be read again from the list; kept, the stand-in's records follow the list as it loads.</summary>
        public bool TableDirty { get; set; }
        /// <summary>Marks the summaries as to be computed again; kept, the stand-in keeps no summaries.</summary>
        public bool SummariesDirty { get; set; }
        public Record CurrentRecord { get; set; }
        public IList List { get; private set; }
        /// <summary>Set by the grid that shows the table: the row that shows a record.</summary>
        public Func<Record, int> RowIndexOf { get; set; }
        public PropertyDescriptorCollection Properties { get; private set; } = PropertyDescriptorCollection.Empty;

        /// <summary>Reads the rows of a data source: an IList, an IListSource (such as a DataTable) or null.</summary>
        public void Load(object dataSource)
        {
            IList list = dataSource is IListSource source ? source.GetList() : dataSource as IList;
            List = list;
            _records.Clear();
            SelectedRecords.Items.Clear();
            CurrentRecord = null;
            if (list == null) { Properties = PropertyDescriptorCollection.Empty; return; }
            Properties = list is ITypedList typed ? typed.GetItemProperties(null) : PropertiesOf(list);
            foreach (object item in list) _records.Add(new Record(this, item));
        }

        private static PropertyDescriptorCollection PropertiesOf(IList list)
        {
            Type itemType = null;
            foreach (Type i in list.GetType().GetInterfaces())
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)) itemType = i.GetGenericArguments()[0];
            if (itemType == null && list.Count > 0 && list[0] != null) itemType = list[0].GetType();
            return itemType == null ? PropertyDescriptorCollection.Empty : TypeDescriptor.GetProperties(itemType);
        }

        /// <summary>Selects the given records, raising SelectedRecordsChanged for each record removed and added
        /// (or once, cleared, when none is left).</summary>
        public void SetSelectedRecords(IEnumerable<Record> records)
        {
            List<Record> next = new List<Record>(records);
            if (next.Count == SelectedRecords.Count && next.TrueForAll(SelectedRecords.Contains)) return;
            if (next.Count == 0) { SelectedRecords.Clear(); return; }
            foreach (Record gone in SelectedRecords.Items.Where(r => !next.Contains(r)).ToList()) SelectedRecords.Remove(gone);
            foreach (Record added in next) SelectedRecords.Add(added);
        }

        internal void OnSelectedRecordsChanged(Record record, SelectedRecordsChangedType action) =>
            SelectedRecordsChanged?.Invoke(this, new SelectedRecordsChangedEventArgs(this, record, action));
    }
}
