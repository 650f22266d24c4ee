/*
 * Holds one grid column's display settings: the bound column name, type, visibility, header text,
 * display index, width, sort direction and group or filter flags. Clone copies these settings
 * under a new column name. CompareByDisplayIndex orders columns by Index. In that order, an Index
 * of -1 (the default) means the column has no position and sorts after the normal positions.
 */
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Incidents
{
    public class IncidentPropertyRepository
    {
        private string _ColumnName;
        private Type _ColumType;
        private bool _Visible;
        private string _ColumnHeader;
        private int _Index;
        private int _Width;
        private ColumnSortedDirection _SortedType;
        private bool _IsGroupByFilter;
        private bool _IsFilterByDefault;

        /// <summary>
        /// Index starts at -1, so a fresh column counts as unplaced in CompareByDisplayIndex.
        /// </summary>
        public IncidentPropertyRepository()
        {
            Index = -1;
        }

        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }


        public Type ColumType
        {
            get { return _ColumType; }
            set { _ColumType = value; }
        }


        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }


        /// <summary>
        /// An empty or null header falls back to ColumnName, so the getter returns non-empty text
        /// whenever ColumnName is set.
        /// </summary>
        public string ColumnHeader
        {
            get
            {
                if (string.IsNullOrEmpty(_ColumnHeader))
                {
                    return ColumnName;
                }
                return _ColumnHeader; 
            }
            set { _ColumnHeader = value; }
        }


        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }


        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public ColumnSortedDirection SortedType
        {
            get { return _SortedType; }
            set { _SortedType = value; }
        }

        public bool  IsGroupByFilter
        {
            get { return _IsGroupByFilter; }
            set { _IsGroupByFilter = value; }
        }

        public bool IsFilterByDefault
        {
            get { return _IsFilterByDefault; }
            set { _IsFilterByDefault = value; }
        }

        /// <summary>
        /// ColumnHeader is copied through its getter. A source with no header therefore gives the
        /// clone an explicit header equal to the old ColumnName, not the new columnName.
        /// </summary>
        public IncidentPropertyRepository Clone(string columnName)
        {
            return new IncidentPropertyRepository()
            {
                ColumnName = columnName,
                ColumnHeader = ColumnHeader,
                ColumType = ColumType,
                Index = Index,
                Visible  = Visible,
                Width = Width,
                SortedType = SortedType,
                IsGroupByFilter = IsGroupByFilter,
                IsFilterByDefault = IsFilterByDefault
            };
        }

        /// <summary>
        /// Sorts null first, then indexes 0 to 100 in order, then negative (unplaced) indexes as
        /// equals, then indexes above 100 in order. For example, 5 vs 150 gives -1, -1 vs 150 gives
        /// -1, 150 vs -1 gives 1 and -1 vs 3 gives 1.
        /// </summary>
        public static int CompareByDisplayIndex(IncidentPropertyRepository x, IncidentPropertyRepository y)
        {
            if (x == y)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            if (x.Index > 100 || y.Index > 100)
            {
                if (x.Index > 100 && y.Index > 100)
                {
                    return x.Index.CompareTo(y.Index);
                }
                if (x.Index >= 0 && y.Index >= 0)
                {    
                    return x.Index.CompareTo(y.Index);
                }
                return x.Index > 100 ? 1 : -1; 
            }

            // Only reached when both indexes are 100 or less. A negative index sorts after any
            // non-negative one, and two negatives compare equal.
            if (x.Index < 0 || y.Index < 0)
            {
                if (x.Index < 0 && y.Index < 0)
                {
                    return 0; 
                }
                if (x.Index >= 0 )
                {
                    return -1;
                }
                return 1; 
            }

            return x.Index.CompareTo(y.Index);
        }
    }
}
