using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// A published application as the monitor data service returns it, with the delivery groups it
    /// is published on.
    /// </summary>
    public class Application
    {
        public Application()
        {
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public int ApplicationType { get; set; }

        public bool Enabled { get; set; }

        public string AdminFolder { get; set; }

        public string Path { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public List<DesktopGroup> DesktopGroups { get; set; }
    }
}
