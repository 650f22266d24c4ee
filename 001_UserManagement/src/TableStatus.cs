/*
 * A versioned list of StatusRow entries, saved to and loaded from XML files through XmlSerializer.
 * Both Load and Save rethrow any failure wrapped in a general exception with a short message.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.IO;
using System.Xml.Serialization;


    namespace UserManagement
    {
       [Serializable] 
        [DataContract]
        public class TableStatus
    {
        
        public TableStatus()
        { 
        }

        [DataMember]
        public string TableVersion { get; set; }
        [DataMember]
        public List<StatusRow> Table { get; set; }

        /// <summary>
        /// Returns null only for an empty path or a missing file. Errors while reading or parsing
        /// are rethrown wrapped, not swallowed.
        /// </summary>
        public static TableStatus Load(string sPath)
        {
            try
            {
                if (string.IsNullOrEmpty(sPath) || !System.IO.File.Exists(sPath))
                {
                    return null;
                }
                TableStatus stTable = new TableStatus();
                XmlSerializer xs = new XmlSerializer(typeof(TableStatus));
                StreamReader sr = new StreamReader(sPath);
                stTable = (TableStatus)xs.Deserialize(sr);
                sr.Close();
                return stTable;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during load TableStatus.",ex);
            }
        }

        /// <summary>
        /// Overwrites any existing file at sPath, because append is false.
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(this.GetType());
                StreamWriter sw = new StreamWriter(sPath, false);
                xs.Serialize(sw, this);
                sw.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error during save TableStatus.",ex);
            }
        }


    }
}
