using System;

namespace CalnoRix.ZalriVio.Hypervisors.GPU
{
    /// <summary>
    /// One GPU host reached over SSH, with the key of its keychain credentials.
    /// </summary>
    [Serializable]
    public class GpuHostModel
    {
        public string HostName { get; set; }

        public string IP { get; set; }

        public bool Enable { get; set; }

        public string SshCredentials { get; set; }

        public int SshPort { get; set; }

        public string CredentialsFriendlyName { get; set; }
    }
}
