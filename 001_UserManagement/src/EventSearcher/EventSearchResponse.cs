/*
 * Reads and writes a collection of event search items as an XML file using XmlSerializer, and
 * defines a data contract response that carries such a collection together with a service base
 * URL. Load deserializes the whole collection from disk and then fills each item's image from its
 * own LoadImageFromPath. Save writes the current collection over the given path.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UserManagement.EventSearcher
{
    [DataContract]
    public class EventSearchCollection : Collection<EventSearchItem>
    {
        public string sEventSearchServiceBaseUrl { get; set; }

        public EventSearchCollection() : base() {}

        public static EventSearchCollection Load(string filePath)
        {
            EventSearchCollection oEventSearchCollection = null;
            try
            {
                // A blank or nonexistent path yields null rather than an exception, so callers
                // must check the result for null.
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) { return null; }

                oEventSearchCollection = new EventSearchCollection();

                XmlSerializer oEventSearchResponseSerializer = new XmlSerializer(typeof(EventSearchCollection));
                StreamReader oStreamReader = new StreamReader(filePath);
                // The empty collection created just above is replaced here by the deserialized
                // one.
                oEventSearchCollection = (EventSearchCollection)oEventSearchResponseSerializer.Deserialize(oStreamReader);
                oStreamReader.Close();

                if (oEventSearchCollection != null)
                {
                    foreach (var oEventSearchItem in oEventSearchCollection)
                    {
                        // Each item's image is filled in after deserialization by calling that
                        // item's LoadImageFromPath.
                        oEventSearchItem.bEventSearchImage = oEventSearchItem.LoadImageFromPath();
                    }
                }
            }
            catch (Exception oEx)
            {
                // Any failure while opening, deserializing or loading images is rethrown wrapped,
                // with the original exception kept as the inner exception.
                throw new Exception("Error during load URLInfoCollection", oEx);
            }

            return oEventSearchCollection;
        }

        public void Save(string sPath)
        {
            try
            {
                XmlSerializer oEventSearchCollectionSerializer = new XmlSerializer(this.GetType());
                // Passing false overwrites any existing file instead of appending to it.
                StreamWriter oStreamWriter = new StreamWriter(sPath, false);
                oEventSearchCollectionSerializer.Serialize(oStreamWriter, this);
                oStreamWriter.Close();
            }
            catch (Exception oEx)
            {
                // Errors are only traced, so a failed save gives the caller no exception or return
                // value to detect.
                Trace.WriteLine("Error during save EventSearchCollection.\n" + oEx.Message);
            }
        }
    }

    [DataContract]
    public class EventSearchResponse
    {
        public EventSearchResponse(){}

        [DataMember]
        public EventSearchCollection oEventSearch { get; set; }

        [DataMember]
        public string sEventSearchServiceBaseUrl { get; set; }
    }
}
