/*
 * Column layout entry used by TableColumnsSettings, with position, width, visibility and sort
 * order nested in a GridProperties element. It can be built from a flat ColumnConfig by copying
 * those fields into a new GridProperties. Equals compares names ignoring case, IsSameValues
 * delegates to Utils.AreObjectsEqual, and CompareByDisplayIndex orders columns by Index with
 * negative indexes last.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class sxColumnConfig : IEquatable<sxColumnConfig>
    {
        public sxColumnConfig()
        {
            GridProperties = new GridProperties();
        }

        public sxColumnConfig(ColumnConfig item)
        {
            // A null source leaves Name, HeaderText and GridProperties all null, unlike the
            // parameterless constructor. IsCounter is never copied.
            if (item == null)
                return;
            Name = item.Name;

            HeaderText = item.HeaderText;

            GridProperties = new GridProperties()
            {
                Index = item.Index,
                SortedType = item.SortedType,
                Visible = item.Visible,
                Width = item.Width

            };
        }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("HeaderText")]
        public string HeaderText { get; set; }

        [XmlElement("GridProperties")]
        public GridProperties GridProperties { get; set; }




        #region IEquatable<sxColumnConfig> Members

        public bool Equals(sxColumnConfig other)
        {
            if (other == null)
                return false;

            return String.Compare(this.Name, other.Name, true) == 0;
        }

        public bool IsSameValues(sxColumnConfig otherColumnConfig)
        {
            return CalnoRix.ZalriVio.Utils.AreObjectsEqual<sxColumnConfig>(this, otherColumnConfig);
        }

        #endregion

        public static int CompareByDisplayIndex(sxColumnConfig x, sxColumnConfig y)
        {

            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            if (x == null)
            {
                // If x is null and y is not null, y
                // is greater. 
                return -1;
            }

            if (y == null)
            {
                // If x is not null and y is null, x is greater.
                return 1;
            }

            // With x.Index -1 and y.Index 2 the result is 1, so y sorts first. Two negative
            // indexes compare as equal.
            if (x.GridProperties.Index < 0 || y.GridProperties.Index < 0) // (index = -1) - no index yet, put last. 
            {
                if (x.GridProperties.Index < 0)
                {
                    if (y.GridProperties.Index < 0)
                    {
                        return 0; // both hasnt index,  so - equal
                    }
                }

                if (x.GridProperties.Index >= 0)
                {
                    // x has index, y without it. 
                    return -1;
                }

                return 1;
            }

            // When both indexes are non-negative this is plain numeric order; for example, 3
            // against 1 gives a positive result.
            return x.GridProperties.Index.CompareTo(y.GridProperties.Index);


        }
    }

    /// <summary>
    /// Serialized as the attributes of a child GridProperties element under each Column.
    /// </summary>
    public class GridProperties
    {
        [XmlAttribute("Visible")]
        public bool Visible { get; set; }

        [XmlAttribute("Index")]
        public Int32 Index { get; set; }

        [XmlAttribute("Width")]
        public Int32 Width { get; set; }

        [XmlAttribute("SortedType")]
        public global::ZalriVio.Common.Enums.SortedType SortedType { get; set; }

    }

}
