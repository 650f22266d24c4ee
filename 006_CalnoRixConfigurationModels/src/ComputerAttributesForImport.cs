/*
 * Holds one computer's hardware, operating system and Hyper-V attributes as a plain mutable
 * property bag with no logic or validation of its own; every value is set from outside after
 * construction.
 */
#pragma warning disable


namespace CalnoRix.Configuration.Models
{
    /// <summary>
    /// used for importing data
    /// </summary>
    public class ComputerAttributesForImport
    {
       

        /// <summary>
        /// The constructor sets nothing, so until assigned the strings stay null, the numeric
        /// properties zero and IsHyperVHost false.
        /// </summary>
        public ComputerAttributesForImport()
        {

        }

        public  string ComputerName { get; set; }
        public  string OSCaption { get; set; }
        public  string SystemType { get; set; }
        public  int CpuCount { get; set; }
        public  ulong TotalRAM { get; set; }
        public  int DomainRole { get; set; }
        public  string OSServicePack { get; set; }
        public  string Manufacturer { get; set; }
        public  string Model { get; set; }
        public  string PhysicalAddresses { get; set; }
        public  int HighestSessionCount { get; set; }
        public  bool IsHyperVHost { get; set; }
        public  string HyperVClusterName { get; set; }
        public  string HyperVConnectionId { get; set; }
        public  string CpuModel { get; set; }
        public  int CpuSpeed { get; set; }

        public  int CpuCores { get; set; }

        public  int CpuSockets { get; set; }
        public int Id { get; set; }
    }
}
