using System.Collections.Generic;

namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// The services a monitor's gRPC server offers, each with the versions of it that it serves.
    /// </summary>
    public class ServerVersionsData
    {
        public Dictionary<string, string[]> ServerVersions { get; set; }
    }
}
