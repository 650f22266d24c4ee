// Stands in for the older tree control assembly of DotNetBar (namespace DevComponents.Tree). The
// console's files import the namespace and use none of its types, so it holds only this marker.
namespace DevComponents.Tree
{
    internal static class TreeNamespace { }
}
