/*
 * Exposes one static version value, parsed from a fixed four-part string.
 */
namespace CalnoRix.ZalriVio.Incidents {
  using System;
  
  internal class VersionInfo {
    /// <summary>
    /// Parsed during type initialization, before this field is first read.
    /// </summary>
    public static System.Version CurrentVersion =
        new System.Version("8.6.5.465");

    public VersionInfo() {
    }
  }
}
