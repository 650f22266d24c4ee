/*
 * Names one gateway by id, name and address, with an optional port.
 */
namespace ZalriVio.Horizon.API.Models
{
    public class GatewaySettings
    {
        public GatewaySettings()
        {
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public int? Port { get; set; }
    }
}
