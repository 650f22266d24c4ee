/*
 * Keeps the column layout of one named table preset: row height, display name, frozen column, and
 * a dictionary of column descriptors keyed by column name. Most AddColumn overloads end in the
 * four-argument form, which stores a new descriptor and hides it when its index is -1. By default
 * a new column's index is the current column count, which places it at the end. Readers get the
 * visible columns either in index order or in stored order, and Clone2 copies the preset with
 * cloned columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using CalnoRix.Collections;
using CalnoRix.Configuration;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Presets
{
    public class TableLayoutDescriptor : IKeyedItem
    {
        #region Prop
        int m_rowHeight;
        public int RowHeight
        {
            get { return m_rowHeight; }
            set { m_rowHeight = value; }
        }
        /// <summary>
        /// Widths used when a column is added without an explicit width; the first column can be
        /// given the wider default.
        /// </summary>
        public const int DefaultRowHeight = 40;
        public const int DefaultColumnWidth = 100;
        public const int DefaultFirstColumnWidth = 200;

        private bool _isCustomPreset;
        public bool IsCustomPreset
        {
            get { return _isCustomPreset; }
            set { _isCustomPreset = value; }
        }
        private String _presetName;

        public String PresetName
        {
            get { return _presetName; }
            set { _presetName = value; }
        }

        //This field is for display in UI only
        private String _cultureFormattedPresetName = string.Empty;
        public string DisplayPresetName
        {
            get { return _cultureFormattedPresetName; }
            set { _cultureFormattedPresetName = value; }
        }

        /// <summary>
        /// Keyed by column name; adding a name that already exists replaces the earlier descriptor.
        /// </summary>
        private SynchronizedDictionary<String, ColumnLayoutDescriptor> _tableDescriptor;

        public SynchronizedDictionary<String, ColumnLayoutDescriptor> TableDescriptor
        {
            get { return _tableDescriptor; }
            set { _tableDescriptor = value; }
        }

        private String _freezeColName;
        public String FrozenColumnName
        {
            get { return this._freezeColName; }
            set { this._freezeColName = value; }
        }

        #endregion Prop
        #region Constructor
        /// <summary>
        /// Both constructors start with the default row height and an empty column dictionary, so
        /// TableDescriptor is not null unless it is reassigned later.
        /// </summary>
        public TableLayoutDescriptor()
        {
            RowHeight = DefaultRowHeight;
            TableDescriptor = new SynchronizedDictionary<string, ColumnLayoutDescriptor>();
        }

        public TableLayoutDescriptor(String presetName)
        {
            RowHeight = DefaultRowHeight;
            TableDescriptor = new SynchronizedDictionary<string, ColumnLayoutDescriptor>();
            PresetName = presetName;
        }
        #endregion Constructor

        #region Methods

        public void AddColumn(String columnName)
        {
            AddColumnSpecificWidth(columnName, DefaultColumnWidth);
        }
        public void AddColumn(String columnName, bool firstCol)
        {
            // firstCol selects 200 instead of 100 as the width.
            int columnWidth = firstCol ? DefaultFirstColumnWidth : DefaultColumnWidth;
            AddColumnSpecificWidth(columnName, columnWidth);
        }
        public void AddColumnSpecificWidth(String columnName, int width)
        {
            // Passing the current count as the index appends the column after the existing ones;
            // for example, the third column added gets index 2.
            AddColumn(columnName, this.TableDescriptor.Count, width, default(SortedType));
        }

        public void AddColumn(String columnName, SortedType sortedType)
        {
            AddColumn(columnName, this.TableDescriptor.Count, DefaultColumnWidth, sortedType);
        }

        public void AddColumn(String columnName, int index, int width)
        {
            AddColumn(columnName, this.TableDescriptor.Count, width, default(SortedType));
        }

        public void AddColumn(String columnName, int index, int width, SortedType sortedType)
        {
            // Stores the descriptor under its name, replacing any earlier one. It is marked
            // visible unless index is -1, which keeps the column known but hidden.
            ColumnLayoutDescriptor newColumnDescriptor = new ColumnLayoutDescriptor() { Index = index, Name = columnName, Width = width, SortedType = sortedType };
            this.TableDescriptor[columnName] = newColumnDescriptor;
            this.TableDescriptor[columnName].Visible = !(index == -1);
        }
        public void AddColumn(String columnName, int index)
        {
            AddColumn(columnName, index, DefaultColumnWidth);
        }

        public void AddColumn(ColumnLayoutDescriptor colDescriptor)
        {
            // Stores the given descriptor as it is; its Visible flag and Index are not recomputed.
            this.TableDescriptor[colDescriptor.Name] = colDescriptor;
        }

        public void RemoveAllColumns()
        {
            foreach (var item in this.TableDescriptor.Values)
            {
                var removed = this.TableDescriptor.Remove(item.Name);
            }
        }
        /// <summary>
        /// Matches the column name case-insensitively and sets that column to ascending; the other
        /// columns keep their current sort state.
        /// </summary>
        public void SetSortedColumnForPreset(string sortColumn)
        {
            foreach (var item in this.TableDescriptor)
            {
                if (String.Compare(sortColumn, item.Key, true) == 0)
                {
                    item.Value.SortedType = SortedType.Ascending;
                }
            }
        }
        public List<String> GetVisibleColsNames()
        {
            ICollection<ColumnLayoutDescriptor> list = this.TableDescriptor.Values;
            // Drops hidden columns and orders the rest by Index, so the list follows display
            // order, not insertion order.
            return list.Where(c=>c.Visible).OrderBy(c => c.Index).Select(c => c.Name).ToList();
        }

        public int GetVisibleColsCount()
        {
            return GetVisibleColsNames().Count;
        }

        /// <summary>
        /// Unlike GetVisibleColsNames, this keeps the dictionary's enumeration order and does not
        /// sort by Index.
        /// </summary>
        public List<ColumnLayoutDescriptor> GetVisibleColsDescriptor()
        {
            List<ColumnLayoutDescriptor> l = new List<ColumnLayoutDescriptor>();
            foreach (var item in this.TableDescriptor)
            {
                if (item.Value.Visible) l.Add(item.Value);
            }
            return l;
        }

        public List<ColumnLayoutDescriptor> GetAllColumns()
        {
            return this.TableDescriptor.Values.ToList();
        }

        public string GetKey()
        {
            return PresetName;
        }

        /// <summary>
        /// Shifts every column whose index is above colIndex by toAdd. For example, after an insert
        /// at index 2 with toAdd 1, indexes 3 and 4 become 4 and 5; a negative toAdd closes a gap
        /// instead.
        /// </summary>
        public void UpdateAllGretherThanIndex(int colIndex, int toAdd)
        {
            foreach (var item in this.TableDescriptor)
            {
                if (item.Value.Index > colIndex)
                {
                    item.Value.Index = item.Value.Index + toAdd;
                }
            }
        }

        /// <summary>
        /// Copies the preset settings and clones each column descriptor, so edits to the copy's
        /// columns don't reach this instance. On any exception it logs the error and returns this
        /// same instance instead of a copy.
        /// </summary>
        internal TableLayoutDescriptor Clone2()
        {
            try
            {


                TableLayoutDescriptor tableLayoutDescriptor = new TableLayoutDescriptor();
                tableLayoutDescriptor.PresetName = this.PresetName;
                tableLayoutDescriptor.RowHeight = this.RowHeight;
                tableLayoutDescriptor.IsCustomPreset = this.IsCustomPreset;
                tableLayoutDescriptor.DisplayPresetName = this.DisplayPresetName;
                foreach (var key in this.TableDescriptor.Keys)
                {
                    tableLayoutDescriptor.TableDescriptor[key] = this.TableDescriptor[key].Clone();
                }
                return tableLayoutDescriptor;
            }
            catch (Exception ex)
            {
                m_logger.ErrorFormat("Unexpected error occurred during clone table layout.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
                return this;
            }

        }

        internal void SetColumnWidth(string colName, int width)
        {
            ColumnLayoutDescriptor colDescr;
            // A column name not found in the layout is ignored.
            if (this.TableDescriptor.TryGetValue(colName, out colDescr))
            {
                colDescr.Width = width;
            }
        }


        #endregion Methods
   
        private static readonly ILog m_logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    }
}
