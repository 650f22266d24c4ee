using System.IO;
using System.Reflection;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// The uploader's XML resources (the entities mapping and the input tables), embedded beside
    /// this class and returned as text.
    /// </summary>
    internal static class XMLFiles
    {
        internal static string Entities_mapping
        {
            get { return Read("Entities_mapping.xml"); }
        }

        internal static string InputTables
        {
            get { return Read("InputTables.xml"); }
        }

        private static string Read(string name)
        {
            using (var stream = typeof(XMLFiles).Assembly.GetManifestResourceStream("CalnoRix.ZalriVio.Uploader." + name))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
