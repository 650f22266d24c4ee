/*
 * Persists one ActionPropertyBag per instruction id as an XML file under the user's roaming
 * application data folder, and reads it back. SaveToDisk writes only properties whose type is not
 * Internal, overwriting any earlier file. Load turns a missing or unreadable file into an empty
 * bag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    public partial class ActionPropertyBag
    {
        /// <summary>
        /// Passed through Environment.ExpandEnvironmentVariables before use, so %appdata% becomes
        /// the current user's roaming application data folder.
        /// </summary>
        private static readonly string PATH = @"%appdata%\ZalriVio\InstuctionsHistory";

        public void SaveToDisk(string sInstructionId)
        {
            try
            {
                /// only serializable properties..
                ActionPropertyBag actionPropertyBag = new ActionPropertyBag();

                // Copies every property except Internal ones into a fresh bag, so Internal
                // properties are never written and this bag is left unchanged.
                foreach (ActionProperty item in this.Values)
                {
                    if (item.PropertyType != ActionPropertyType.Internal)
                    {
                        actionPropertyBag.AddOrEdit(item);
                    }
                }

                // The instruction id becomes the file name, giving one file per id.
                string sFullPath = Environment.ExpandEnvironmentVariables(PATH + @"\" + sInstructionId + ".xml");

                string directory = Path.GetDirectoryName(sFullPath);

                if (false == Directory.Exists(sFullPath))
                {
                    Directory.CreateDirectory(directory);
                }

                XmlSerializer serializer = new XmlSerializer(actionPropertyBag.GetType());

                // Passing false for append truncates any previous file for this id.
                using (StreamWriter writer = new StreamWriter(sFullPath, false))
                {
                    serializer.Serialize(writer, actionPropertyBag);
                    writer.Close();
                }

            }
            catch (Exception ex)
            {
                // Any failure, including I/O errors, reaches the caller wrapped, with the original
                // as the inner exception.
                throw new Exception("Error during Save ActionPropertyBag.", ex);
            }
        }

        public static ActionPropertyBag Load(string sInstructionId)
        {
            ActionPropertyBag actionPropertyBag = null;

            try
            {
                string sFullPath = Environment.ExpandEnvironmentVariables( PATH + @"\" + sInstructionId + ".xml");

                if (File.Exists(sFullPath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ActionPropertyBag));
                    {
                        using (StreamReader reader = new StreamReader(sFullPath))
                        {
                            actionPropertyBag = (ActionPropertyBag)serializer.Deserialize(reader);
                            reader.Close();
                        }
                    }
                }
                else
                {
                    // A missing file is not an error; the caller gets an empty bag.
                    actionPropertyBag = new ActionPropertyBag();
                }
            }
            catch (Exception ex)
            {
                // Read or parse errors are logged through sxTrace and replaced by an empty bag, so
                // callers get no exception.
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Error, "Error during Load ActionConfigBase. " + CalnoRix.General.sxDebug.GetRecursiveException(ex));
                actionPropertyBag = new ActionPropertyBag();
            }

            return actionPropertyBag;
        }
    }
}
