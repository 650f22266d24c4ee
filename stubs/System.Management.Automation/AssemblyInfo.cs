// Stands in for System.Management.Automation 3.0.0.0, the version PowerShellStandard.Library
// compiles against, so that the library binds to this assembly at run time.
using System.Reflection;

[assembly: AssemblyVersion("3.0.0.0")]
