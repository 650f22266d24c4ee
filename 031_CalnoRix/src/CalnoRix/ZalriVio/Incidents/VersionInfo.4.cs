using System;

namespace CalnoRix.ZalriVio.Incidents
{
  internal class VersionInfo
  {

    public static Version AssemblyVersion = new Version("9.1.5.378");

  }
}
