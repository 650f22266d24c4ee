/*
 * Carries the parsed remote version and its console download link.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Login.LatestVersion
{
    public class LatestVersionResponse
    {
        public Version Version;
        public string ConsoleDownloadLink;   
    }
}
