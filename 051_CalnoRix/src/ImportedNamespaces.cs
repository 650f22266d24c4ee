// Namespaces that files of this part import but none of whose types they use: declared so that
// those imports resolve (the control library's stand-in holds no type in them).
namespace DevComponents.DotNetBar.Metro.ColorTables
{
}
