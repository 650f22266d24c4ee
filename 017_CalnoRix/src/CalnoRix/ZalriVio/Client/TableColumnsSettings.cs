/*
 * XML-serialized column layout for one named table, holding the serialized Columns list, a row
 * height, and a non-serialized list of columns added since the layout was edited.
 * GetConfigurationColumns filters those new columns out of the visible ones. The indexer and
 * GetColumns look columns up by exact name, while Equals matches tables by name ignoring case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class TableColumnsSettings : IEquatable<TableColumnsSettings>
    {
        public TableColumnsSettings()
        {
            VisibleColumns = new BindingList<sxColumnConfig>();
            NewColumns = new List<sxColumnConfig>();
        }

        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public BindingList<sxColumnConfig> VisibleColumns { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("RowHeight")]
        public int RowHeight { get; set; }

        [XmlIgnore]
        public List<sxColumnConfig> NewColumns { get; set; }

        public List<sxColumnConfig> GetConfigurationColumns()
        {
            // returns columns that were in the view when the configuration was edited
            // we need to remove the new columns from the collection for them not to get to the service configuration
            List<sxColumnConfig> ret = new List<sxColumnConfig>();
            // A null NewColumns leaves nothing to exclude, so every visible column is copied.
            if (NewColumns == null)
            {
                ret.AddRange(VisibleColumns);
                return ret;
            }
            foreach (sxColumnConfig column in VisibleColumns)
            {
                // Contains uses sxColumnConfig.Equals, so a column is dropped whenever a new
                // column has the same name in any case, not only when it is the same instance.
                if (!NewColumns.Contains(column))
                    ret.Add(column);
            }
            return ret;
        }

        #region IEquatable<TableColumnsSettings> Members

        public bool Equals(TableColumnsSettings other)
        {
            if (other == null)
                return false;

            return String.Compare(this.Name, other.Name, true) == 0;
        }

        #endregion

        [XmlIgnore]
        public sxColumnConfig this[string sColumnName]
        {
            get
            {
                sxColumnConfig ret = null;
                foreach (sxColumnConfig col in VisibleColumns)
                {
                    // Uses case-sensitive == here, unlike Equals. The first match wins, and a
                    // missing name yields null.
                    if (col.Name == sColumnName)
                    {
                        ret = col;
                        break;
                    }
                }
                return ret;
            }
        }

        public Dictionary<string, sxColumnConfig> GetColumns()
        {
            var dic = new Dictionary<string, sxColumnConfig>();

            foreach (sxColumnConfig col in VisibleColumns)
            {
                // Assigning through the indexer means a later column with a duplicate name
                // replaces the earlier one instead of throwing.
                dic[col.Name] = col;
            }

            return dic;
        }
    }
}
