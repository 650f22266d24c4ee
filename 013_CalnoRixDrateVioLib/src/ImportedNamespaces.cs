// Namespaces that files of this part import but none of whose classes they use: declared so that
// those imports resolve.
namespace Metron
{
}
