/*
 * Flat description of one grid column, with name, header text, position, width, visibility and
 * sort order, each stored as an XML attribute. Equality looks only at the name and ignores case,
 * so "Price" and "price" are equal even when their widths differ.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using CalnoRix.Configuration;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client
{
    public class ColumnConfig : IEquatable<ColumnConfig>
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Visible")]
        public bool Visible { get; set; }

        [XmlAttribute("HeaderText")]
        public string HeaderText { get; set; }

        [XmlAttribute("Index")]
        public Int32 Index { get; set; }

        [XmlAttribute("Width")]
        public Int32 Width { get; set; }

        [XmlAttribute("SortedType")]
        public SortedType SortedType { get; set; }

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML, so it comes back false after a save and load.
        /// </summary>
        [XmlIgnore]
        public bool IsCounter { get; set; }

        #region IEquatable<ColumnConfig> Members

        public bool Equals(ColumnConfig other)
        {
            if (other == null)
                return false;

            return String.Compare(this.Name, other.Name, true) == 0;
        }

        #endregion
    }
}
