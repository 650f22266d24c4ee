/*
 * Immutable gateway entry whose constructor sets five get-only properties. It implements
 * ICoreKeyedModel by returning Id as its key.
 */
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class HorizonGatewayModel : ICoreKeyedModel
    {
        public HorizonGatewayModel(string id, string name, string address, int? port, bool enabled)
        {
            Id = id;
            Name = name;
            Address = address;
            Port = port;
            Enabled = enabled;
        }
        public string Id { get; }
        public string Name { get; }
        public string Address { get; }
        public int? Port { get; }
        public bool Enabled { get; }
        /// <summary>
        /// Two gateways with equal Id yield the same key, whatever their other fields.
        /// </summary>
        public string GetKey()
        {
            return Id;
        }
    }
}
