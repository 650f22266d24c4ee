using System;

namespace CalnoRix.ZalriVio.Hypervisors.Horizon
{
    /// <summary>
    /// One access gateway of a Horizon connection.
    /// </summary>
    [Serializable]
    public class HorizonGatewaySettingsData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public int? Port { get; set; }

        public bool Enabled { get; set; }
    }
}
