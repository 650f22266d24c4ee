/*
 * Supplies the connect-via option for a standalone Hyper-V connection. It looks up the cluster
 * index for the connection's hypervisor object GUID through the injected cluster configuration
 * adapter, then offers the index's first computer as a remote component that starts an agent.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
	public class HyperVStandaloneChannelState : HypervisorSourceChannelState
	{
		private IHyperVClusterConfigurationAdapter _clusterConfigAdapter =null;
		public HyperVStandaloneChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine, IHyperVClusterConfigurationAdapter clusterconfig) : base(record, engine)
		{
			_clusterConfigAdapter = clusterconfig;
		}

		/// <summary>
		/// Yields at most one setting. It yields nothing when the adapter has no index for the GUID
		/// or the index lists no computers; otherwise it uses only the first entry of
		/// Computers.Values, however many there are.
		/// </summary>
		protected override IEnumerable<IExtensionViaSettings> GetViaOptions()
		{
			// retrieve the cluster index by the hypervisor object guid
			var objectGuid = ((this.ExtensionConnection as Records.paHypervisorConnection)).HypervisorConfiguration.ObjectGuid;
			var clusterIndex = _clusterConfigAdapter.GetClusterIndex(objectGuid);
			if (clusterIndex == null)
				yield break;
			var item = clusterIndex.Computers.Values.FirstOrDefault();
			if (item==null)
				yield break;
			yield return new HypervisorConnectViaSettings
			{
				ConnectToRemoteComponent = true,
				StartAgent = true,
				DisplayName = item.sName,
				ObjectGuid = item.ObjectGuid
			};
		}
	}
}
