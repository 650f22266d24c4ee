/*
 * Data contract holding a user's id, name, mail address and number of expired days. Static helpers
 * turn it into an XML string and back through DataContractSerializer, so Deserialize accepts what
 * Serialize produced.
 */
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;

namespace UserManagement.Helpers
{
    [DataContract]
    public class UserExpirationInfo
    {
        public UserExpirationInfo() { }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public int ExpiredDays { get; set; }

        [DataMember]
        public string MailAddress { get; set; }

        [DataMember]
        public string UserName { get; set; }



        public static string Serialize(UserExpirationInfo info)
        {
            // Writes the object as XML into a StringBuilder through a StringWriter and returns the
            // accumulated text.
            var oSerializer = new DataContractSerializer(typeof(UserExpirationInfo));
            var sb = new StringBuilder();
            TextWriter writer = new StringWriter(sb);
            var xmlWriter = new XmlTextWriter(writer);
            oSerializer.WriteObject(xmlWriter, info);
            return sb.ToString();

        }


        public static UserExpirationInfo Deserialize(string data)
        {
            DataContractSerializer oDCSerializer = new DataContractSerializer(typeof(UserExpirationInfo));
            var sb = new StringBuilder();
            TextReader reader = new StringReader(data);
            var xmlReader = new XmlTextReader(reader);
            // With XmlResolver cleared, the reader does not resolve external DTDs or entities
            // referenced in the incoming string.
            xmlReader.XmlResolver = null;
            return (UserExpirationInfo)oDCSerializer.ReadObject(xmlReader);
        }
    }
}
