/*
 * Plain data holder pairing a gateway's identity fields with its raw statistics and NIC responses,
 * which may hold JSON, error bodies or exception text.
 */
namespace HorizonRestProvider
{
    public class UagServerData
    {
        public UagServerData() { }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public bool IsInternal { get; set; }
        public string Version { get; set; }
        public string Type { get; set; }
        public string StatsResponse { get; set; }
        public string NicResponse { get; set; }
    }
}
