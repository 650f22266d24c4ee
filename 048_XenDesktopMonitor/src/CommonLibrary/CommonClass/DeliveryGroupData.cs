using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A delivery group with the machines collected in it.
    /// </summary>
    public class DeliveryGroupData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<CommonMachine> Machines { get; set; }
    }
}
