using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Turns RSA key parameters into a string that can be stored or sent, and back.
    /// </summary>
    public static class EncryptionDecryptionUtilities
    {
        private static readonly XmlSerializer s_keySerializer = new XmlSerializer(typeof(RSAParameters));

        public static string ConvertKeyToString(RSAParameters key)
        {
            using (var writer = new StringWriter())
            {
                s_keySerializer.Serialize(writer, key);
                return writer.ToString();
            }
        }

        public static RSAParameters ConvertStringKeyToKey(string key)
        {
            using (var reader = new StringReader(key))
            {
                return (RSAParameters)s_keySerializer.Deserialize(reader);
            }
        }
    }
}
