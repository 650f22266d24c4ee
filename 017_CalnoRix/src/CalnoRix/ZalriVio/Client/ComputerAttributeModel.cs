/*
 * Describes what changed when computer attributes are updated. The event args hold a list of
 * Hyper-V cluster changes, and each change pairs the previous cluster string with the affected
 * computer's attributes. HypervClusterConnectionIdChange adds no members, so consumers tell the
 * two change kinds apart only by runtime type.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ConfigurationModels;

namespace CalnoRix.ZalriVio.Client
{
    public class ComputerAttributeModelChangedEventArgs : ModelChangedEventArgs<cuComputerAttributes>
    {
        /// <summary>
        /// Starts as an empty list, so handlers can iterate it without a null check unless someone
        /// assigns null.
        /// </summary>
        private List<HypervClusterChange> _hyperVClusterChanged = new List<HypervClusterChange>();

        public List<HypervClusterChange> HyperVClusterChanged { get => _hyperVClusterChanged; set => _hyperVClusterChanged = value; }
    }

    public class HypervClusterConnectionIdChange : HypervClusterChange
    {
        public HypervClusterConnectionIdChange(string oldCluster, cuComputerAttributes computer): base(oldCluster , computer)
        {
        }
    }

    public class HypervClusterChange
    {
        private string _oldCluster;
        private cuComputerAttributes _computerAttribute;

        public HypervClusterChange(string oldCluster, cuComputerAttributes computer)
        {
            OldCluster = oldCluster;
            ComputerAttribute = computer;
        }

        public string OldCluster { get => _oldCluster; set => _oldCluster = value; }
        public cuComputerAttributes ComputerAttribute { get => _computerAttribute; set => _computerAttribute = value; }
    }
}
