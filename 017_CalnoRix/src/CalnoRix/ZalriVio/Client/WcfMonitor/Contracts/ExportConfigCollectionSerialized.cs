using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.General;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// class that will export collection of exported items to xml file
    /// consists of serialized string 
    /// </summary>
    [DataContract]
    public class ExportConfigCollectionSerialized
    {
        [DataMember]
        public string SerializedObject { get; set; }

        /// <summary>
        /// convert current string to item task values 
        /// </summary>
        /// <param name="value"></param>
        public void Serialize(ExportAutomaticConfigList value)
        {
            // Uses the runtime type, so a subclass of ExportAutomaticConfigList is serialized with
            // its own members.
            var t = value.GetType();
            StringBuilder sb = null;

            //  Added retry between attempts to overcome a transient exception caused by the serializer
            //  Most common ex. is FileNotFound during serialize
            var trials = 10;
            // Up to 10 attempts, one second apart, so a persistent failure costs about ten seconds
            // before the SerializationException.
            while (trials > 0)
            {
                try
                {
                    var xs = new XmlSerializer(t);
                    // A fresh builder each attempt keeps partial output from a failed try out of
                    // the result.
                    sb = new StringBuilder();
                    var sw = new StringWriter(sb);
                    xs.Serialize(sw, value);
                    // Setting trials to zero ends the loop only after a complete write.
                    trials = 0;
                }
                catch (FileNotFoundException ex)
                {
                    trials--;
                    Thread.Sleep(1000);
                    if (trials == 0)
                        throw new SerializationException("Failed to serialize.", ex);
                }
                catch (Exception ex)
                {
                    // Any other exception is retried the same way as FileNotFoundException,
                    // including ones a retry cannot cure.
                    trials--;
                    Thread.Sleep(1000);
                    if (trials == 0)
                        throw new SerializationException("Failed to serialize.", ex);
                }
            }
            // sb is non-null here because the loop exits only on success or by throwing.
            SerializedObject = sb.ToString();
        }

        /// <summary>
        /// convert from string to specific item values 
        /// </summary>
        /// <returns></returns>
        public ExportAutomaticConfigList Deserialize()
        {
            try
            {
                Type type = typeof(ExportAutomaticConfigList);

                // Null or empty text yields null rather than an exception.
                if (string.IsNullOrEmpty(SerializedObject))
                    return null;

                ExportAutomaticConfigList value = null;

                //  Added retry between attempts to overcome a transient exception caused by the serializer
                //  Most common ex. is FileNotFound during deserialize
                var trials = 10;
                while (trials > 0)
                {
                    try
                    {
                        var xs = new XmlSerializer(type);
                        // A root of another type gives null through the as cast and is not
                        // retried.
                        value = xs.Deserialize(new StringReader(SerializedObject)) as ExportAutomaticConfigList;
                        trials = 0;
                    }
                    catch (FileNotFoundException ex)
                    {
                        trials--;
                        Thread.Sleep(1000);
                        if (trials == 0)
                            throw new SerializationException("Failed to deserialize.", ex);
                    }
                    catch (Exception ex)
                    {
                        trials--;
                        Thread.Sleep(1000);
                        if (trials == 0)
                            throw new SerializationException("Failed to deserialize.", ex);
                    }
                }

                return value;
            }
            catch (Exception ex)
            {
                // Every failure, including the SerializationException after the retries, is logged
                // as a warning and turned into null, so callers cannot tell it from empty input.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during desirialize property\r\nError: {ex.Message}");
                return null;
            }
        }
    }

}
