/*
 * Static helpers that move data between XML and the web or the file system. A URL is fetched
 * through the system default proxy with the current user's credentials, then parsed with external
 * resolution switched off. Objects are written to files with XmlSerializer, but only after
 * IsSerializable accepts them, and files are read back into a given type; both directions open
 * their files through SecureStream.
 */
using System;
using System.Linq;
using System.Net;

using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;
using libSecureStream;

namespace CalnoRix.XML
{
    public static class sxXMLHelper
    {
        public static XmlDocument LoadXMLDocumentIgnoreProxy(string sURL)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(sURL);
                IWebProxy prxy = WebRequest.DefaultWebProxy;
                prxy.Credentials = CredentialCache.DefaultCredentials;
                req.Proxy = prxy;
                Stream mystr = ((HttpWebResponse)req.GetResponse()).GetResponseStream();
                XmlDocument xdDoc = new XmlDocument();
                // A null resolver keeps the parser from fetching DTDs or external entities named
                // in the downloaded XML.
                xdDoc.XmlResolver = null;
                xdDoc.Load(mystr);
                return xdDoc;
            }
            catch (Exception ex)
            {
                // Every failure, HTTP errors included, is rethrown with the URL in the message and
                // the original as inner exception.
                throw new Exception("An unexpected error occurred when loading XML Document from ' " + sURL + "' url.", ex);
            }
        }

        public static void SaveToXMLFile(string newFileName, object serialisableObj)
        {
            // XmlSerializer alone does not need this marking; the check is this helper's own rule.
            if ( !IsSerializable(serialisableObj))
                throw new SerializationException("not serialisable");
            try
            {     
                XmlSerializer xmlS = new XmlSerializer(serialisableObj.GetType()); 
                StreamWriter SW = SecureStream.GetStreamWriter(newFileName, false);                 
                xmlS.Serialize(SW, serialisableObj);
                SW.Close();
            }
            catch (Exception e)
            {
                throw new Exception("An error occurred while writing to file '" + newFileName + "'.", e);
            }
        }

        public static bool IsSerializable(object obj)
        {
            if (obj is ISerializable)
                return true;

            // A null object passes the first test and then throws here on GetType.
            return Attribute.IsDefined(obj.GetType(), typeof(SerializableAttribute));
        }

        public static void ReadXmlFromFile<T>(string sFileName, out T SerializableXmlClass)
        {
            // Checked up front so a missing file reports its name.
            if (!File.Exists(sFileName))
                throw new FileNotFoundException("File " + sFileName + " not found.");

            XmlSerializer xmlS = new XmlSerializer(typeof(T));

            StreamReader sr = SecureStream.GetStreamReader(sFileName);

            SerializableXmlClass = (T)xmlS.Deserialize(sr);
            sr.Close();
        }

    }
}
