using System;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A machine as a member of a delivery group: only its id and name.
    /// </summary>
    public class CommonMachine
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
