using System;

namespace App
{
    /// <summary>
    /// How long an Azure HTTP request may take when no setting says otherwise.
    /// </summary>
    internal static class TimeoutDefaults
    {
        public static readonly TimeSpan HttpRequestDefaultTimeout = TimeSpan.FromSeconds(100);

        public static readonly TimeSpan HttpRequestTimeout = HttpRequestDefaultTimeout;
    }
}
