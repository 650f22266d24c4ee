/*
 * Keeps a list of typed URLs that can be read from and written to an XML file and searched by type
 * name. Load and Save both run XmlSerializer over the whole collection, so Load can read back a
 * file that Save wrote. GetUrlForType never returns null: when a type is missing it returns a
 * fresh entry with a null URL.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Diagnostics;
using System.IO;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class URLInfoCollection : Collection<URLInfo>
    {
        public URLInfoCollection() { }

        /// <summary>
        /// deseralize the object (read the configuration) 
        /// </summary>
        /// <param name="sPath">file path</param>
        public static URLInfoCollection Load(string sPath)
        {
            URLInfoCollection oReturn = null;
            try
            {
                // A null, empty or nonexistent path returns null instead of throwing; any later
                // failure, such as malformed XML, is rethrown as an Exception with the original as
                // its inner exception.
                if (string.IsNullOrEmpty(sPath) || !System.IO.File.Exists(sPath))
                    return null;

                oReturn = new URLInfoCollection();
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(URLInfoCollection));
                StreamReader streamReader = new StreamReader(sPath);
                oReturn = (URLInfoCollection)xmlSerializer.Deserialize(streamReader);
                streamReader.Close();
            }
            catch (Exception oEx)
            { throw new System.Exception("Error during load URLInfoCollection", oEx); }
            return oReturn;

        } //func Load 
        /// <summary>
        /// seralize the object
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                // The file is overwritten, not appended to. Unlike Load, failures here are only
                // traced, so the caller is not told when nothing was saved.
                XmlSerializer xS = new XmlSerializer(this.GetType());
                StreamWriter streamWriter = new StreamWriter(sPath, false);
                xS.Serialize(streamWriter, this);
                streamWriter.Close();
            }
            catch (Exception oEx)
            { System.Diagnostics.Trace.WriteLine("Error during save URLInfoCollection.\n" + oEx.Message); }
        } //func Save

        public URLInfo GetUrlForType(string sWantedURL)
        {
            try
            {
                // Returns the first entry whose trimmed, lower-cased type equals the wanted one;
                // e.g. a wanted " Login " matches a stored "login". An entry with an empty type
                // never matches, and neither does an empty wanted type.
                foreach (URLInfo oURLInfo in this)
                    if (!string.IsNullOrEmpty(oURLInfo.sURLType) && !string.IsNullOrEmpty(sWantedURL)
                        && oURLInfo.sURLType.Trim().ToLower() == sWantedURL.Trim().ToLower())
                        return oURLInfo;

                // When nothing matches, the result carries the wanted type and a null sURL, so
                // callers must test sURL rather than the returned object.
                URLInfo windURLInfo = new URLInfo();
                windURLInfo.sURLType = sWantedURL;
                windURLInfo.sURL = null;
                return windURLInfo;
            }
            catch (Exception oEx)
            {
                Trace.WriteLine("Error during GetUrlForType in URLInfoCollection.\n" + oEx.Message);
                URLInfo oURLInfo = new URLInfo();
                oURLInfo.sURLType = sWantedURL;
                oURLInfo.sURL = null;
                return oURLInfo;
            }
        }//func GetUrlForType
    }
}
