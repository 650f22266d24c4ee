/*
 * Holds one grid column's saved layout (name, display index, width, sort state and visibility),
 * keyed by its name for keyed configuration collections. Width is clamped into the range 10 to
 * 1000 on every set. CompareByDisplayIndex orders columns for display. Clone makes a
 * property-by-property copy so presets can be duplicated without sharing column objects.
 */
namespace CalnoRix.ZalriVio.Client.Presets
{
    using System;
    using System.Reflection;

    using global::ZalriVio.Common.Enums;

    using log4net;

    using CalnoRix.Configuration;

    public class ColumnLayoutDescriptor : IKeyedItem
    {
        public ColumnLayoutDescriptor()
        {
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int WIDTH_MIN = 10;

        private const int WIDTH_MAX = 1000;

        private string columnName;

        private int index;

        /// <summary>
        /// Starts at the minimum, so a freshly constructed column is never narrower than 10.
        /// </summary>
        private int width = WIDTH_MIN;

        private SortedType sortedType;

        private bool visible;

        public string Name
        {
            get
            {
                return this.columnName;
            }
            set
            {
                this.columnName = value;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }

            set
            {
                this.index = value;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
            // Out-of-range values are clamped, not rejected: setting 5 stores 10, setting 1500
            // stores 1000, and setting 300 stores 300.
            set
            {
                if (value < WIDTH_MIN)
                {
                    this.width = WIDTH_MIN;

                    return;
                }

                if (value > WIDTH_MAX)
                {
                    this.width = WIDTH_MAX;

                    return;
                }
                this.width = value;
            }
        }

        public SortedType SortedType
        {
            get
            {
                return this.sortedType;
            }

            set
            {
                this.sortedType = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }

            set
            {
                this.visible = value;
            }
        }

        /// <summary>
        /// The column name is the key, so a collection keyed this way holds at most one column per
        /// name.
        /// </summary>
        public string GetKey()
        {
            return this.Name;
        }

        /// <summary>
        /// Puts nulls first, then columns with a non-negative Index in ascending order, then
        /// columns with a negative Index, which compare equal among themselves. For indexes 2, -1
        /// and 0 the sorted order is 0, 2, -1.
        /// </summary>
        public static int CompareByDisplayIndex(ColumnLayoutDescriptor x, ColumnLayoutDescriptor y)
        {
            if (ReferenceEquals(x, y))
                return 0;

            if (x == null)
                return -1;

            if (y == null)
                return 1;

            if(x.Index < 0 || y.Index < 0) {
                if (x.Index < 0 && y.Index < 0) {
                    return 0;
                }

                if (x.Index >= 0) {
                    return -1;
                }

                return 1;
            }


            return x.Index.CompareTo(y.Index);
        }

         /// <summary>
         /// Each property goes through its setter, so Width passes the clamp again. If anything
         /// throws, the error is logged and the same instance is returned instead of a copy.
         /// </summary>
         public ColumnLayoutDescriptor Clone()
        {
            try
            {
                return new ColumnLayoutDescriptor()
                {
                    Name = this.Name,
                    Index = this.Index,
                    SortedType = this.SortedType,
                    Visible = this.Visible,
                    Width = this.Width
                };
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during clone column layout.\r\n{0}", General.sxEventLog.GetExceptionDescription(ex, true));

                return this;
            }
        }
    }
}
