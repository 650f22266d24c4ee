using System;

namespace CalnoRix.Tests
{
    // Sets the process's time zone (TZ) for a test and puts back the one it found when disposed.
    // Set moves it on during the test, as a daylight-saving change moves the local clock.
    internal sealed class LocalZone : IDisposable
    {
        private readonly string _found = Environment.GetEnvironmentVariable("TZ");

        public LocalZone(string zone)
        {
            Set(zone);
        }

        public void Set(string zone)
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        public void Dispose()
        {
            Set(_found);
        }
    }
}
