/*
 * Extension helpers: DataContract round-tripping between objects and XML text, XmlDocument loading
 * with DTDs rejected, first-letter capitalisation, hash-set building and Base64 SHA-256 hashing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace CalnoRix
{

    public static class Extentions
    {
        public static T XmlToObject<T>(this string xml)
        {
            var ser = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            using (var stringReader = new StringReader(xml))
            using (var xmlReader = XmlReader.Create(stringReader))
            {
                return (T)ser.ReadObject(xmlReader);

            }
        }
        public static string CapitalizeFirstLetter(this string value)
        {
            try
            {
                // Null or empty input yields an empty string; ToUpper follows the current culture,
                // so "apple" becomes "Apple".
                return string.IsNullOrEmpty(value) ? string.Empty : value.First().ToString().ToUpper() + value.Substring(1);
            }
            catch
            {
                return value;
            }
        }
        public static string ObjectToXml<T>(this T o)
        {
            using (var ms = new MemoryStream())
            {
                new System.Runtime.Serialization.DataContractSerializer(typeof(T)).WriteObject(ms, o);
                // WriteObject leaves the position at the end; without this rewind ReadToEnd would
                // return an empty string.
                ms.Seek(0, SeekOrigin.Begin);
                using (var ing = new StreamReader(ms))
                    return ing.ReadToEnd();
            }
        }
        public static void LoadWithoutXXEAtacks(this XmlDocument doc, Stream stream)
        {
            doc.XmlResolver = null;
            // Prohibit makes Load throw an XmlException on any DOCTYPE, and the null resolvers
            // stop external entities from being fetched.
            var readerSettings = new XmlTextReader(new StreamReader(stream))
            {
                XmlResolver = null,
                DtdProcessing = DtdProcessing.Prohibit
            };
            doc.Load(readerSettings);
        }

        public static HashSet<T> ToHashSet<T>(
            this IEnumerable<T> source,
            IEqualityComparer<T> comparer = null)
        {
            // A null comparer falls back to the default equality comparer; duplicate items
            // collapse into one entry.
            return new HashSet<T>(source, comparer);
        }

        public static string ComputeHash(this string value)
        {
            byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(value));
            // The 32 hash bytes always encode to a 44-character Base64 string.
            return Convert.ToBase64String(hash, 0, hash.Length);
        }
    }
}
