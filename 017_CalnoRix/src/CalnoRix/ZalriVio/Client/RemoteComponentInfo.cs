namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// What a process control needs to know of the component it installs and controls on a
    /// machine: its Windows service, its files, its entry in the installed programs list and its
    /// registry keys.
    /// </summary>
    public class RemoteComponentInfo
    {
        /// <summary>
        /// The name of the component's Windows service.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// The name the service is shown under, also the name of its installed programs entry.
        /// </summary>
        public string ServiceDisplayName { get; set; }

        /// <summary>
        /// The file name of the component's executable.
        /// </summary>
        public string AssemblyName { get; set; }

        /// <summary>
        /// The component's folder, relative to the machine's program files folder.
        /// </summary>
        public string ProgramFilesRelPath { get; set; }

        /// <summary>
        /// The component's key under the machine's installed programs (appwiz) registry key.
        /// </summary>
        public string AppwizRegistryPath { get; set; }

        /// <summary>
        /// The key, under HKEY_USERS, that holds the organization settings the component runs with.
        /// </summary>
        public string ComponentOrganizationRegistryPath { get; set; }

        /// <summary>
        /// The key, under HKEY_USERS, that holds the port the component was explicitly set to
        /// listen on.
        /// </summary>
        public string ExplicitListenPortRegistryPath { get; set; }

        /// <summary>
        /// The port the component listens on when none was set explicitly.
        /// </summary>
        public int DefaultPort { get; set; }

        /// <summary>
        /// The component's version, shown in its installed programs entry.
        /// </summary>
        public string Version { get; set; }
    }
}
