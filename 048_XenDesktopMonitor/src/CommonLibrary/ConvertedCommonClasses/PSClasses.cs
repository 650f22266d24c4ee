using System.Collections.Generic;

namespace CommonLibrary.ConvertedCommonClasses
{
    /// <summary>
    /// The applications and their instances read through the admin snap-ins, handed to the monitor
    /// provider in place of its own.
    /// </summary>
    public class PSClasses
    {
        public List<PSApplication> Applications { get; set; }

        public List<PSApplicationInstance> ApplicationInstances { get; set; }
    }
}
