/*
 * Holds a fixed assembly version as one shared static value.
 */
using System;

namespace CalnoRix.ZalriVio.Incidents
{
  internal class BuildVersionInfo
  {
    public BuildVersionInfo()
    {
    }

    /// <summary>
    /// Parsed once, when the type initializes, into four version parts.
    /// </summary>
    public static Version AssemblyVersion = new Version("9.2.0.507");
  }
}
