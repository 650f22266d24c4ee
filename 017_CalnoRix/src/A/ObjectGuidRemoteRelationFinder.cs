/*
 * Builds a RemoteRelation that lists, for each other cluster node, the object GUIDs stored in the
 * coordinator's PartitionToRecord resource under the executing computer's object GUID. G finds
 * that GUID in the console engine's computer configuration and queries the coordinator's
 * DataNodeService with it as key. It skips rows whose NodeObjectGuid equals the local node ID and
 * groups the remaining ObjectGuid values by NodeObjectGuid. The cluster controller is fetched from
 * the service director on first use and cached for both the local node ID and the data node
 * client.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Instructions.SBA;

namespace A
{
	internal class ObjectGuidRemoteRelationFinder
	{
		private const long MachineEntityType = 256L;

		public ObjectGuidRemoteRelationFinder()
		{
		}

		/// <summary>
		/// InputEntityType is set to MachineEntityType and Nodes2IDs is assigned on every path. A
		/// missing service, an unknown computer or an empty result therefore gives an empty map,
		/// never a null one.
		/// </summary>
		public RemoteRelation G(paRecord record, eEntityType entityType, SbaActionParameters parameters)
		{
			RemoteRelation remoteRelation = new RemoteRelation();
			Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
			remoteRelation.InputEntityType = (eEntityType)MachineEntityType;
			CalnoRix.Services.ServiceDirector.GetService<IServiceProvider>();
			IDataNodeService dataNodeService = this.GetDataNodeService();
			string text = this.GetComputerObjectGuid(parameters.ExecutingComputer);
			if (dataNodeService != null && !string.IsNullOrEmpty(text))
			{
				ResourceDescriptor resourceDescriptor = new ResourceDescriptor
				{
					IndexProperty = null,
					Key = text,
					QueryType = RecordsDBQueryType.Records,
					ResourceName = "PartitionToRecord",
					Scheme = "coordinator"
				};
				RemoteQueryRequest remoteQueryRequest = new RemoteQueryRequest
				{
					ResourceDescriptor = resourceDescriptor,
					Offset = 0,
					PageSize = 0,
					Projection = null
				};
				RemoteQueryResponse remoteQueryResponse = dataNodeService.RemoteQuery(remoteQueryRequest, false);
				if (remoteQueryResponse != null && remoteQueryResponse.Result != null)
				{
					foreach (ZalriVioRecordData zalriVioRecordData in remoteQueryResponse.Result)
					{
						// Rows owned by the local node are left out, so the map names only other
						// nodes.
						if (this.LocalNodeId.CompareTo(zalriVioRecordData.Properties["NodeObjectGuid"].Value.ToString()) != 0)
						{
							// Add throws ArgumentException when the node key is already present,
							// and the catch then appends to the existing list. For example, two
							// rows for node N with GUIDs g1 and g2 give N → [g1, g2].
							try
							{
								dictionary.Add(zalriVioRecordData.Properties["NodeObjectGuid"].Value.ToString(), new List<string>());
								dictionary[zalriVioRecordData.Properties["NodeObjectGuid"].Value.ToString()].Add(zalriVioRecordData.Properties["ObjectGuid"].Value.ToString());
							}
							catch (ArgumentException)
							{
								dictionary[zalriVioRecordData.Properties["NodeObjectGuid"].Value.ToString()].Add(zalriVioRecordData.Properties["ObjectGuid"].Value.ToString());
							}
						}
					}
				}
			}
			remoteRelation.Nodes2IDs = dictionary;
			return remoteRelation;
		}

		private string GetComputerObjectGuid(string computerName)
		{
			// Returns null when the computer name is not in ClientModel, through the null default
			// of GetValueOrDefault and the ?. access.
			return (CalnoRix.Services.ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine).ConfigurationAdapter.FindController<ComputerConfigurationController>().ClientModel.GetValueOrDefault(computerName, null)?.ObjectGuid;
		}

		private string LocalNodeId
		{
			get
			{
				if (this.clusterController == null)
				{
					this.clusterController = CalnoRix.Services.ServiceDirector.TryGetService<IClusterController>(null);
				}
				return this.clusterController.Cluster.LocalNode.ID;
			}
		}

		private IDataNodeService GetDataNodeService()
		{
			if (this.clusterController == null)
			{
				this.clusterController = CalnoRix.Services.ServiceDirector.TryGetService<IClusterController>(null);
			}
			// Returns null when no client comes back; otherwise it returns the client's proxy.
			IClient<IDataNodeService> orCreateClient = this.clusterController.Cluster.Coordinator.GetOrCreateClient<IDataNodeService>("DataNodeService", true);
			if (orCreateClient != null)
			{
				return orCreateClient.Proxy;
			}
			return null;
		}

		private const string ObjectGuidProperty = "ObjectGuid";

		public const string I = "NodeObjectGuid";

		private IClusterController clusterController;
	}
}
