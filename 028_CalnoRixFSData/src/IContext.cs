/*
 * Supplies the text encoding and optional string catalog to serializers.
 */
using System.Text;

namespace CalnoRix.FSData {
    public interface IContext {
        Encoding Encoding { get; }
        IStringCatalog Catalog { get; }
    }
}
