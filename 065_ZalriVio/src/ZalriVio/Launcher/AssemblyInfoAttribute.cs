using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ZalriVio Console Application")]
[assembly: AssemblyDescription("ZalriVio Console")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("ZalriVio")]
[assembly: AssemblyProduct("ZalriVio Operations Console")]
[assembly: AssemblyCopyright("Copyright © ZalriVio 2019")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: ComVisible(false)]
[assembly: Guid("6345a27a-4b0b-4ba9-bcfa-9439529bb878")]

// Version information for an assembly consists of the following four values:
//
//      Major Version.
//      Minor Version.
//      Build Number.
//      Revision.
//	
[assembly: AssemblyVersion("9.2.5.1051")]
[assembly: AssemblyFileVersion("9.2.5.1051")]

namespace ZalriVio.Launcher
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str) { }
    }
}
