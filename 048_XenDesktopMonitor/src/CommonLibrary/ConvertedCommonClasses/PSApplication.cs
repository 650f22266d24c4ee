using System;
using System.Collections.Generic;
using CommonLibrary.CommonClass;

namespace CommonLibrary.ConvertedCommonClasses
{
    /// <summary>
    /// A published application as the admin snap-ins report it; DesktopGroups holds delivery group
    /// ids.
    /// </summary>
    public class PSApplication
    {
        public Guid ApplicationId { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public string AdminFolder { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public bool Enabled { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        public List<string> DesktopGroups { get; set; }
    }
}
