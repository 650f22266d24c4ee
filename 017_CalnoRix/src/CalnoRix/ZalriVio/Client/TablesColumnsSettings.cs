/*
 * Root XML container for the per-table column layouts. It also carries an update interval that is
 * not serialized, so after deserialization it holds the constructor's 5.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    public class TablesColumnsSettings
    {
        public TablesColumnsSettings()
        {
            Tables = new List<TableColumnsSettings>();
            TablesUpdateInterval = 5;
        }

        [XmlIgnore]
        public int TablesUpdateInterval { get; set; }

        [XmlArray("Tables"), XmlArrayItem("Table")]
        public List<TableColumnsSettings> Tables { get; set; }

        [XmlIgnore]
        public TableColumnsSettings this[string sTableName]
        {
            get
            {
                TableColumnsSettings ret = null;
                foreach (TableColumnsSettings table in Tables)
                {
                    // Exact, case-sensitive match on Name. The first table found wins, and an
                    // unknown name returns null.
                    if (table.Name == sTableName)
                    {
                        ret = table;
                        break;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Each read builds a new instance with an empty table list.
        /// </summary>
        public static TablesColumnsSettings Default
        {
            get
            {
                return new TablesColumnsSettings()
                {
                    TablesUpdateInterval = 5
                };
            }
        }
    }
}
