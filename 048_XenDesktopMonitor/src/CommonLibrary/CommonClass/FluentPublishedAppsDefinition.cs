using System;
using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A published application with the number of machines it is published on and of its running
    /// instances, keyed by its id.
    /// </summary>
    public class FluentPublishedAppsDefinition : IKeyedDef
    {
        public string Key => Id.ToString();

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public string AdminFolder { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public bool Enabled { get; set; }

        public List<string> DesktopGroups { get; set; }

        public int PublishedOnMachinesCount { get; set; }

        public int InstancesCount { get; set; }

        public string FetchKey()
        {
            return Key;
        }
    }
}
