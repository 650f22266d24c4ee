// Namespaces that the session providers import and that no file declares: declared so that those
// imports resolve, and a class a file uses from one of them is reported missing by its own name.
namespace paConfiguration.Core
{
}
