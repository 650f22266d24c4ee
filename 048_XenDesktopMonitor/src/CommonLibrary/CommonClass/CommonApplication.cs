using System;
using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A published application in the one form both the monitor data and the admin snap-ins are
    /// converted to. DesktopGroups maps each delivery group id to the machines of that group.
    /// </summary>
    public class CommonApplication
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public string AdminFolder { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public bool Enabled { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        public Dictionary<string, List<CommonMachine>> DesktopGroups { get; set; }
    }
}
