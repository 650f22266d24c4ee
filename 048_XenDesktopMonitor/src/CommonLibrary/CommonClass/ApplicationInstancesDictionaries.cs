using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// Lookups built while the application instances are converted, read afterwards to fill the
    /// users, published applications, machines and sessions.
    /// </summary>
    public class ApplicationInstancesDictionaries
    {
        /// <summary>
        /// User name to the names of the applications it runs, one entry per instance.
        /// </summary>
        public Dictionary<string, List<string>> usersApps = new Dictionary<string, List<string>>();

        /// <summary>
        /// Application id to its running instances.
        /// </summary>
        public Dictionary<string, List<FluentApplicationInstancesDefinition>> appinstanceDictionary = new Dictionary<string, List<FluentApplicationInstancesDefinition>>();

        /// <summary>
        /// Machine id to what runs on it.
        /// </summary>
        public Dictionary<string, MachineApplicationsInfo> machinesDict = new Dictionary<string, MachineApplicationsInfo>();

        /// <summary>
        /// Session key to the names of the applications running in it, one entry per instance.
        /// </summary>
        public Dictionary<string, List<string>> sessionsApps = new Dictionary<string, List<string>>();
    }
}
