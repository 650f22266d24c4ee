/*
 * Persists an object as XML inside an envelope. The object is serialized without a declaration or
 * indentation and wrapped in a CDATA marker; the envelope then hashes that text and is written to
 * the file in UTF-16. Loading reverses this: the checksum is verified before the CDATA wrapper is
 * stripped and the inner XML is deserialized as T.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class XmlFileSerializer<T> : IFileSerializer<T>
    {
        private Encoding _encoder = Encoding.Unicode;

        public XmlFileSerializer()
        { }

        public string FileExtention => ".xml";

        public void Serialize(T data2Save, string filePath)
        {
            //remember to mark serialized and deserialized classes with attributes.
            var str = new StringBuilder();
            str.Append("<![CDATA[");
            // The runtime type of data2Save is used, so a subclass instance serializes its own
            // members; a null data2Save throws here.
            var xmlSerializer = new XmlSerializer(data2Save.GetType());
            var xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = false;
            xmlWriterSettings.OmitXmlDeclaration = true;
            HistoricalReportingCacheXmlData cacheDataToSave;

            using (var writer = XmlWriter.Create(str, xmlWriterSettings))
            {
                xmlSerializer.Serialize(writer, data2Save);
            }
            str.Append("]]>");

            cacheDataToSave = new HistoricalReportingCacheXmlData();
            cacheDataToSave.XmlContent = str.ToString();
            // The envelope computes its own checksum from its content, and the same call on load
            // must give an identical string.
            cacheDataToSave.CheckSum = cacheDataToSave.ComputeHash(_encoder);

            xmlSerializer = new XmlSerializer(cacheDataToSave.GetType());
            using (TextWriter writer = libSecureStream.SecureStream.GetStreamWriter(filePath, false, _encoder))
            {
                xmlSerializer.Serialize(writer, cacheDataToSave);
            }
        }


        public T Deserialize(string filePath)
        {
            var xmlSerializer = new XmlSerializer(typeof(HistoricalReportingCacheXmlData));

            using (TextReader reader = libSecureStream.SecureStream.GetStreamReader(filePath, _encoder))
            {
                var cacheDataLoaded = xmlSerializer.Deserialize(reader) as HistoricalReportingCacheXmlData;
                // A missing or altered checksum fails here, before any content is parsed.
                if (string.Compare(cacheDataLoaded.ComputeHash(_encoder)
                                   , cacheDataLoaded.CheckSum) != 0)
                {
                    throw new InvalidDataException("Cache file at '" + filePath + "' was found invalid.");
                }

                var contentLoaded = processXMLContent(cacheDataLoaded.XmlContent);
                if (contentLoaded != null)
                    return contentLoaded;
            }

            throw new InvalidDataException("Failed to Deserialize cache file '" + filePath + "'.");
        }

        private T processXMLContent (string xmlContent)
        {
            var cDataStartLength = "<![CDATA[".Length;
            var cDataEndLength = "]]>".Length;
            var cacheDataLoaedContentLength = xmlContent.Length;
            // This strips the nine-character opener and the three-character closer, so a
            // 30-character string keeps the 18 characters after the opener. Content without the
            // opener is deserialized as is.
            if (xmlContent.StartsWith("<![CDATA["))
            {
                xmlContent = xmlContent.Substring(cDataStartLength, cacheDataLoaedContentLength 
                                                                    - (cDataStartLength + cDataEndLength));
            }
            var xmlDataSerializer = new XmlSerializer(typeof(T));
            var stringReader = new StringReader(xmlContent);
            return (T)xmlDataSerializer.Deserialize(stringReader);
        }
    }
}
