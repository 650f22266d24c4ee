using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// What runs on one machine: the application names, one entry per instance, and how many
    /// launches are in application sessions and in desktop sessions.
    /// </summary>
    public class MachineApplicationsInfo
    {
        public List<string> Applications { get; set; } = new List<string>();

        public int NumOfApplicationInstances { get; set; }

        public int NumOfDesktopInstance { get; set; }
    }
}
