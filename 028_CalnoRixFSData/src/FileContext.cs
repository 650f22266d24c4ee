using System.Text;

namespace CalnoRix.FSData
{
    /// <summary>
    /// The encoding and, when set, the string catalog that serializers work with.
    /// </summary>
    public class FileContext : IContext
    {
        /// <summary>
        /// UTF-8 and no catalog, so text is stored inline.
        /// </summary>
        public static readonly FileContext Empty = new FileContext();

        public FileContext()
        {
            Encoding = Encoding.UTF8;
        }

        public Encoding Encoding { get; set; }

        public IStringCatalog Catalog { get; set; }
    }
}
