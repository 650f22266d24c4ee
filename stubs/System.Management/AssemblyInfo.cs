// Stands in for System.Management 4.0.0.0, the version the library's framework reference names,
// so that the library binds to this assembly at run time.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
