/*
 * Reads and writes a trigger definition (object class, record conditions and an action) as XML
 * through XmlSerializer, with Load building a new instance from a file and Save overwriting a file
 * with the current one.
 */
using System;
using System.IO;
using CalnoRix.ZalriVio.Client.Triggers;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
    public class ZalriVioTrigger
    {
        public string ObjectClass { get; set; }
        public RecordConditionCollection Conditions { get; set; }
        public TriggerAction Action { get; set; }

        public static ZalriVioTrigger Load(string sPath)
        {
            ZalriVioTrigger oControlTrigger = null;

            try
            {
                // A null, empty or absent path yields null instead of an exception, so callers
                // must check the result.
                if ((string.IsNullOrEmpty(sPath)) || (!File.Exists(sPath)))
                    return null;

                oControlTrigger = new ZalriVioTrigger();
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ZalriVioTrigger));

                StreamReader fileStream = new StreamReader(sPath);

                oControlTrigger = (ZalriVioTrigger) xmlSerializer.Deserialize(fileStream);
                fileStream.Close();
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is rethrown wrapped, with the original as
                // inner exception.
                throw new Exception("Error during load ZalriVioTrigger", ex);
            }


            return oControlTrigger;
        }

        public void Save(string sPath)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());

                // Passing false overwrites an existing file rather than appending to it.
                StreamWriter fileStream = new StreamWriter(sPath, false);
                xmlSerializer.Serialize(fileStream, this);


                fileStream.Close();
            }
            catch(Exception ex)
            {
                throw new Exception("Error during save ZalriVioTrigger.", ex);
            }
        }
    }
}
