/*
 * Describes one display column: its name, value Type, visibility, display name and index, default
 * width, description and counter data. The constructors set the display name to Name, the display
 * index to -1 and the width to 60 unless told otherwise; the parameterless constructor leaves them
 * null, 0 and 0. All three comparison members order columns by a culture-sensitive comparison of
 * sDisplayName and return 0, meaning equal, when comparison throws.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.Config.Convertors;
using CalnoRix.ZalriVio.Instructions;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    public class ColumnProperties : IComparable, IComparable<ColumnProperties>, IComparer<ColumnProperties>
    {
        /// <summary>
        /// Width used by every constructor that takes no width argument.
        /// </summary>
        private const int defaultColumnWidth = 60;

        public ColumnProperties()
        {
        }

        public Type Type { get; set; }

        public string Name { get; set; }

        public bool bVisible { get; set; }

        public string sDisplayName { get; set; }

        public int iDisplayIndex { get; set; }

        public int iDefaultWidth { get; set; }

        public string Description { get; set; }

        public bool IsCounter { get; set; }

        public bool IsReverseCounter
        {
            get
            {
                // False when Type is null; true for ReverseSeverityPerfCounter itself and for any
                // type derived from it.
                return (Type != null) && (typeof(Performance.ReverseSeverityPerfCounter).IsAssignableFrom(Type));
            }
        }

        public CounterDescriptor CounterDescriptor { get; set; }

        public ColumnProperties(string Name, Type Type)
            : this(Name, Type, true)
        {
        }

        public ColumnProperties(string Name, Type Type, bool Visible)
        {
            this.Name = Name;
            this.Type = Type;
            bVisible = Visible;
            sDisplayName = Name;
            iDisplayIndex = -1;
            iDefaultWidth = defaultColumnWidth;
        }

        public ColumnProperties(string Name, string sDisplayName, Type Type)
            : this(Name, sDisplayName, Type, true, defaultColumnWidth)
        {
        }

        public ColumnProperties(string Name, string sDisplayName, Type Type, int defaultWidth)
            : this(Name, sDisplayName, Type, true, defaultWidth)
        {
        }

        public ColumnProperties(string Name, string sDisplayName, Type Type, bool Visible)
            : this(Name, sDisplayName, Type, Visible, defaultColumnWidth)
        {
        }

        /// <summary>
        /// A null or empty display name falls back to Name, so sorting by display name has text to
        /// compare whenever Name is set.
        /// </summary>
        public ColumnProperties(string Name, string sDisplayName, Type Type, bool Visible, int defaultWidth)
        {
            this.Name = Name;
            this.Type = Type;
            bVisible = Visible;
            this.sDisplayName = sDisplayName;
            iDisplayIndex = -1;
            iDefaultWidth = defaultWidth;
            if (String.IsNullOrEmpty(sDisplayName))
                this.sDisplayName = Name;
        }

        #region IComparer<ColumnProperties> Members

        /// <summary>
        /// String.Compare accepts null strings and puts them first; a null x or y throws, which is
        /// caught and treated as equal. Example: "CPU" against "Memory" gives a negative result, so
        /// CPU sorts first.
        /// </summary>
        public int Compare(ColumnProperties x, ColumnProperties y)
        {
            try
            {
                return String.Compare(x.sDisplayName, y.sDisplayName);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                return 0;
            }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Null, or an object that is not a ColumnProperties, sorts before this column through the
        /// return of 1.
        /// </summary>
        public int CompareTo(object obj)
        {try
            {
                ColumnProperties other = obj as ColumnProperties;

                if (other == null)
                    return 1;

                return sDisplayName.CompareTo(other.sDisplayName);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                return 0;
            }
        }

        #endregion

        #region IComparable<ColumnProperties> Members

        /// <summary>
        /// A null other, or a null display name on this column, throws inside the try and returns
        /// 0, unlike the object overload, which returns 1 for null.
        /// </summary>
        public int CompareTo(ColumnProperties other)
        {
            try
            {
                return sDisplayName.CompareTo(other.sDisplayName);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                return 0;
            }
        }
        #endregion
    }
}
