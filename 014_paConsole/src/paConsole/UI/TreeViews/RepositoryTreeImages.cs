/*
 * Maps repository tree records to icon positions in one image list that is loaded from this
 * component's embedded resources. A tree view uses RepositoryImageList as its ImageList and asks
 * for a node's index through GetImageIndexByType (live state), GetImageIndexByTypeWithMark (badged
 * or state-free icons), GetRdpImageIndex or one of the GetProgressImageIndexByType overloads. Each
 * entry point switches on the record's EntityType and hands off to a per-platform helper that
 * switches on a connection or client state; the hypervisor and Horizon helpers also split by
 * product or folder kind. Every result is one of the integer constants at the end of the class,
 * and each constant must match the position of its image in the serialized stream that ui loads
 * during construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.Azure;
using ZalriVio.Common.Enums;

namespace paConsole.UI.TreeViews
{
	/// <summary>
	/// Derives from Component so a designer container can own it and dispose it. Its only state is
	/// the container and the image list, so each index lookup depends only on its arguments and the
	/// constants.
	/// </summary>
	public class RepositoryTreeImages : System.ComponentModel.Component
	{
		/// <summary>
		/// Container created in ui that owns the image list; Dispose releases it, and the list is
		/// released with it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Built once in ui and never replaced; every index this class returns points into this
		/// list.
		/// </summary>
		private System.Windows.Forms.ImageList my_image_List;

		/// <summary>
		/// For callers that manage the component's lifetime themselves; the image list is ready
		/// when the constructor returns.
		/// </summary>
		public RepositoryTreeImages()
		{
			ui();
		}

		public RepositoryTreeImages(System.ComponentModel.IContainer container)
		{
			// Registering with the container first means that disposing the owning container also
			// disposes this component and its image list.
			container.Add(this);
			ui();
		}

		/// <summary>
		/// Returns the same list instance on every call, so tree views that are given it share one
		/// set of images, and disposing this component disposes that shared list.
		/// </summary>
		public System.Windows.Forms.ImageList RepositoryImageList
		{
			get { return my_image_List; }
		}

		/// <summary>
		/// Returns the live-state icon for any record. The nullable state and State arguments, when
		/// given, replace the record's own machine or connection state, so a node can be drawn in a
		/// state the record does not yet hold. volatile affects only Hyper-V icons, and
		/// isTreeWithoutState affects only Horizon environment folders. record must be non-null,
		/// and the Hypervisor, XDSite and connection branches dereference the result of their cast,
		/// so the record must be of the matching class.
		/// </summary>
		public int GetImageIndexByType(paRecord record, eClientState? state = null, ExtensionConnectionState? State = null, bool @volatile = false, bool isTreeWithoutState = false)
		{
			switch (record.EntityType)
			{
				case eEntityType.Machine:
					var entity = record as paMachineRecord;
					// The supplied state takes priority; entity.eState is read only when state is
					// null, so a machine record of another class works as long as a state is
					// passed.
					return GetMachineImageByState(state ?? entity.eState);
				case eEntityType.HRFolder:
				case eEntityType.HFolder:
					// A folder record of another class keeps the generic hypervisor-folder icon
					// below (5).
					if (record is paHypervisorFolder)
						return GetHFolderByType(record as paHypervisorFolder);
					return ImageIndex_HypervisorFolder;
				case eEntityType.vSan:
					// Only an explicit Error state selects the error icon (90). A null state,
					// which is what the inherit fallback in GetImageIndexByTypeWithMark passes
					// when given none, shows the normal vSAN folder (88).
					if (state.HasValue && state == eClientState.Error)
						return ImageIndex_vSAN_Folder_Error;
					return ImageIndex_vSAN_Folder;
				case eEntityType.Hypervisor:
					var connection = record as paHypervisorConnection;
					// Capital-S State overrides the connection state and is separate from the
					// client state used for machines; null means connection.State is used.
					return GetHypervisorImageIndex(connection, State, @volatile);
				case eEntityType.XDRFolder:
				case eEntityType.XDFolder:
					// The folder kind, not a connection state, picks this icon; isTreeWithoutState
					// stops Horizon environment folders from summarizing their children.
					return GetXDFolderImage(record as paXDContainer, isTreeWithoutState);
				case eEntityType.XDSite:
					var site = record as paXDSiteConnection;
					// XDConfiguration is read even for sites that are not Horizon, so a site
					// record needs a configuration object on this path.
					return GetXDSiteImageIndex(site.State, site.IsHorizon, site.XDConfiguration.IsHorizonStandard);
				case eEntityType.AWSFolder:
					// AWS folders carry no state and always show the cloud-sites icon (58).
					return ImageIndex_Cloud_Sites;
				case eEntityType.AWSConnection:
					return GetAWSConnectionImageIndex((record as paAwsConnection).State);
				case eEntityType.AzureConnection:
					return GetAzureConnectionImageIndex((record as paAzureConnection).State);
				case eEntityType.AzureResourceGroup:
					// Azure resource groups have a fixed icon; only the subscription connection
					// follows a state.
					return ImageIndex_Azure_RG;
				case eEntityType.NetScalerFolder:
					return ImageIndex_NetScaler_Root;
				case eEntityType.NetScaler:
					return GetNetScalerConnectionImageIndex((record as paNetScalerConnection).State);
				case eEntityType.LinuxDCFolder:
					return ImageIndex_Linux_Folder;
				case eEntityType.LinuxDC:
					return GetLinuxDCConnectionImageIndex((record as paLinuxDCConnection).State);				
				case eEntityType.Folder:
					if (record is paRepositoryRecord)
						return GetRepositoryRecordImageIndex(record as paRepositoryRecord);
					return ImageIndex_Folder;
			}
			// Fallback for any EntityType not listed, including RDP connection entries, which
			// GetRdpImageIndex handles.
			return 0;
		}

		/// <summary>
		/// Static, so it can be called without an instance. There are three icon families: Horizon
		/// standard (ENV set), Horizon pod (POD set) and XenDesktop. isHorizon is tested first and
		/// isHorizonStandard only after it, so isHorizonStandard is ignored when isHorizon is
		/// false. Example: Error with isHorizon true and isHorizonStandard false returns
		/// ImageIndex_Horizon_Pod_Error, 170.
		/// </summary>
		public static int GetXDSiteImageIndex(ExtensionConnectionState state, bool isHorizon, bool isHorizonStandard = false)
		{
			switch (state)
			{
				case ExtensionConnectionState.Connected:
					return isHorizon ? isHorizonStandard ? ImageIndex_Horizon_Connected : ImageIndex_Horizon_Pod_Connected : ImageIndex_XD_Connected;
				case ExtensionConnectionState.Error:
				case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
					return isHorizon ? isHorizonStandard ? ImageIndex_Horizon_Error : ImageIndex_Horizon_Pod_Error : ImageIndex_XD_Red;
				// Horizon sites waiting for a snapshot show their connected icon; only XenDesktop
				// sites get a separate yellow icon (42) here.
				case ExtensionConnectionState.WaitingSnapshot:
					return isHorizon ? isHorizonStandard ? ImageIndex_Horizon_Connected : ImageIndex_Horizon_Pod_Connected : ImageIndex_XD_Yellow;
				// A partly supported collector version shows the Horizon warning icons, or the
				// old-version icon (95) for XenDesktop.
				case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
					return isHorizon ? isHorizonStandard ? ImageIndex_Horizon_Warning : ImageIndex_Horizon_Pod_Warning : ImageIndex_Old_XenDesktop;
				// Disconnected and every state not listed, such as NoState or StartingAgent, share
				// the disconnected icons.
				case ExtensionConnectionState.Disconnected:
				default:
					return isHorizon ? isHorizonStandard ? ImageIndex_Horizon_Disconnected : ImageIndex_Horizon_Pod_Disconnected : ImageIndex_XD_Disconnected;
			}
		}

		/// <summary>
		/// Picks the AWS connection icon from its state. The warning icon (115) is used only for a
		/// partly supported collector version, and every state not listed shows as disconnected
		/// (108).
		/// </summary>
		public static int GetAWSConnectionImageIndex(ExtensionConnectionState state)
		{
			switch (state)
			{
				case ExtensionConnectionState.Connected:
					return ImageIndex_AWS_connected;
				case ExtensionConnectionState.Error:
				case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
					return ImageIndex_AWS_error;
				case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
					return ImageIndex_AWS_warning;
				case ExtensionConnectionState.Disconnected:
				default:
					return ImageIndex_AWS_disconnected;
			}
		}

		/// <summary>
		/// Unlike the AWS mapping, a partly supported collector version shows as connected (192).
		/// Only ConnectedWithWarning gives the warning icon (202), and states not listed show as
		/// disconnected (193).
		/// </summary>
		public static int GetAzureConnectionImageIndex(ExtensionConnectionState state)
		{
			switch (state)
			{
				case ExtensionConnectionState.Connected:
					return ImageIndex_Azure_connected;
				case ExtensionConnectionState.Error:
				case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
					return ImageIndex_Azure_Error;
				case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
					return ImageIndex_Azure_connected;
				case ExtensionConnectionState.Disconnected:
					return ImageIndex_Azure_disconnected;
				case ExtensionConnectionState.ConnectedWithWarning:
					return ImageIndex_Azure_Warning;

				default:
					return ImageIndex_Azure_disconnected;
			}
		}

		/// <summary>
		/// Picks the NetScaler connection icon from its state. A partly supported collector shows
		/// the old-version icon (94), and states not listed fall to disconnected (64).
		/// </summary>
		public static int GetNetScalerConnectionImageIndex(ExtensionConnectionState state)
		{
			switch (state)
			{
				case ExtensionConnectionState.Connected:
					return ImageIndex_NetScaler_Connect;
				case ExtensionConnectionState.Error:
				case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
					return ImageIndex_NetScaler_Red;
				case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
					return ImageIndex_Old_NetScaler;
				case ExtensionConnectionState.Disconnected:
				default:
					return ImageIndex_NetScaler_Disconnet;
			}
		}

		/// <summary>
		/// Picks the Linux connection icon from its state. An agent/console version mismatch counts
		/// as an error, like Error and an unsupported collector. Connected returns 149 from the
		/// Tree_Icon set, not the Linux_connect image at 78. There is no warning case, so a partly
		/// supported collector shows as disconnected (79).
		/// </summary>
		public static int GetLinuxDCConnectionImageIndex(ExtensionConnectionState state)
		{
			switch (state)
			{
				case ExtensionConnectionState.Connected:
					return ImageIndex_Linux_connected;
				case ExtensionConnectionState.Error:
				case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
				case ExtensionConnectionState.Agent_Console_Mismatch_Version:
					return ImageIndex_Linux_Error;
				case ExtensionConnectionState.Disconnected:
				default:
					return ImageIndex_Linux_Disconnect;
			}
		}		

		/// <summary>
		/// Icon for nodes in the RDP tree. Folders reuse the repository-folder rule, and folders
		/// that are not repository records get 0. Other records split into RDP connection entries
		/// (Mstsc icons 20/21) and everything else (rdp idle/connect icons 18/19). Connecting and
		/// Connected share an icon, so only Disconnected looks different; any RDPState value not
		/// listed returns 0.
		/// </summary>
		public int GetRdpImageIndex(paRecord record, RDPState NewRDPState)
		{
			if (record.EntityType == eEntityType.Folder)
			{
				if (record is paRepositoryRecord)
					return GetRepositoryRecordImageIndex(record as paRepositoryRecord);
				return 0;
			}
			bool isRDP = record.EntityType == eEntityType.RDPCnnection;
			switch (NewRDPState)
			{
				case RDPState.Disconnected:
					return isRDP ? ImageIndex_Mstsc : ImageIndex_RDPDisconnected;
				case RDPState.Connecting:
					return isRDP ? ImageIndex_MstscConnected : ImageIndex_RDPConnected;
				case RDPState.Connected:
					return isRDP ? ImageIndex_MstscConnected : ImageIndex_RDPConnected;
			}
			return 0;
		}


		/// <summary>
		/// Only connected hypervisor folders get an icon by type; a disconnected one always shows
		/// the generic hypervisor folder (5). Cluster and both GPU folder kinds share the
		/// data-center-and-cluster icon (6), and folder types not listed keep the default.
		/// </summary>
		private int GetHFolderByType(paHypervisorFolder folder)
		{
			int ImageIndex = ImageIndex_HypervisorFolder;
			if (folder.IsHypervisorFolderConnected)
			{
				switch (folder.FolderType)
				{
					case HFolderType.Cluster:
					case HFolderType.PhysicalGPUs:
					case HFolderType.VirtualGPUs:
						ImageIndex = ImageIndex_DataCenterAndCluster;
						break;
					case HFolderType.Datacenter:
						ImageIndex = ImageIndex_Datacenter;
						break;
					case HFolderType.vSAN:
						ImageIndex = ImageIndex_vSAN_Folder;
						break;
				}
			}
			return ImageIndex;
		}

		/// <summary>
		/// State-free counterpart used by the internal GetImageIndexByType. It ignores
		/// IsHypervisorFolderConnected, and because the GPU folder kinds are not listed, they show
		/// the generic folder icon here rather than the cluster icon.
		/// </summary>
		private int GetHFolderByTypeAndState(paHypervisorFolder folder)
		{
			int ImageIndex = ImageIndex_HypervisorFolder;
			switch (folder.FolderType)
			{
				case HFolderType.Cluster:
					ImageIndex = ImageIndex_DataCenterAndCluster;
					break;
				case HFolderType.Datacenter:
					ImageIndex = ImageIndex_Datacenter;
					break;
				case HFolderType.vSAN:
					ImageIndex = ImageIndex_vSAN_Folder;
					break;
			}
			return ImageIndex;
		}

		/// <summary>
		/// Picks the environment-tree folder icon from the XD folder kind. Connection-server and
		/// UAG containers share an icon, as do delivery groups and delivery-group folders. Folder
		/// kinds not listed fall to the EUC environment folder (96), unless the folder belongs to a
		/// Horizon environment; then the icon is the plain Horizon ENV icon or a status built from
		/// the children.
		/// </summary>
		private int GetXDFolderImage(paXDContainer folder, bool isTreeWithoutState)
		{
			int ImageIndex = ImageIndex_EucEnvironmentFolder;

			switch (folder.FolderType)
			{
				case XDFolderTypes.BrokerContainer:
					ImageIndex = ImageIndex_Brokers;
					break;
				case XDFolderTypes.DeliveryGroupContainer:
					ImageIndex = ImageIndex_DeliveryGroupFolder;
					break;
				case XDFolderTypes.DeliveryGroup:
				case XDFolderTypes.DeliveryGroupFolder:
					ImageIndex = ImageIndex_DeliveryGroup;
					break;

				case XDFolderTypes.ConnectionServerContainer:
				case XDFolderTypes.UagContainer:
					ImageIndex = ImageIndex_ConnectionServer;
					break;
				case XDFolderTypes.FarmContainer:
					ImageIndex = ImageIndex_FarmsGroup;
					break;
				case XDFolderTypes.Farm:
					ImageIndex = ImageIndex_Farm;
					break;
				case XDFolderTypes.RdsDesktopPool:
					ImageIndex = ImageIndex_RDS_Pool;
					break;
				case XDFolderTypes.DesktopPoolContainer:
					ImageIndex = ImageIndex_DesktopPoolsGroup;
					break;
				case XDFolderTypes.DesktopPool:
					ImageIndex = ImageIndex_DesktopPool;
					break;
				default:
					if (folder.IsHorizonEnvironment)
					{

						// Stateless trees show the plain Horizon ENV icon (152); otherwise the
						// connection states of the child sites are summarized.
						if (isTreeWithoutState)
						{
							ImageIndex = ImageIndex_Horizon_ENV;
						}
						else
						{
							ImageIndex = GetHorizonFolderImageIndexByChildren(folder.Children);
						}

					}
					break;

			}
			return ImageIndex;
		}

		/// <summary>
		/// Badged form of GetXDFolderImage for nodes that are not inherited. Only the broker
		/// container, the delivery-group container and the default case switch to badge icons; the
		/// other folder kinds return the same plain icons as GetXDFolderImage. A Horizon
		/// environment in a tree with state returns the child-status icon, which has no badge.
		/// </summary>
		private int GetXDContainerImageIndexWithMark(paXDContainer folder, bool isTreeWithoutState)
		{
			int ImageIndex = ImageIndex_EucEnvironment_Mark;

			switch (folder.FolderType)
			{
				case XDFolderTypes.BrokerContainer:
					ImageIndex = ImageIndex_XD_BrokerMark;
					break;
				case XDFolderTypes.DeliveryGroupContainer:
					ImageIndex = ImageIndex_XD_DeliveryGroupFolderMark;
					break;
				case XDFolderTypes.DeliveryGroup:
				case XDFolderTypes.DeliveryGroupFolder:
					ImageIndex = ImageIndex_DeliveryGroup;
					break;
				case XDFolderTypes.ConnectionServerContainer:
				case XDFolderTypes.UagContainer:
					ImageIndex = ImageIndex_ConnectionServer;
					break;
				case XDFolderTypes.FarmContainer:
					ImageIndex = ImageIndex_FarmsGroup;
					break;
				case XDFolderTypes.Farm:
					ImageIndex = ImageIndex_Farm;
					break;
				case XDFolderTypes.RdsDesktopPool:
					ImageIndex = ImageIndex_RDS_Pool;
					break;
				case XDFolderTypes.DesktopPoolContainer:
					ImageIndex = ImageIndex_DesktopPoolsGroup;
					break;
				case XDFolderTypes.DesktopPool:
					ImageIndex = ImageIndex_DesktopPool;
					break;
				default:
					if (folder.IsHorizonEnvironment)
					{
						if (isTreeWithoutState)
						{
							ImageIndex = ImageIndex_Horizon_Mark;
						}
						else
						{
							ImageIndex = GetHorizonFolderImageIndexByChildren(folder.Children);
						}

					}
					break;

			}
			return ImageIndex;
		}

		/// <summary>
		/// Sums up a Horizon environment from its child site connections, testing in this order:
		/// all Connected gives connected; all Error gives error; all Disconnected gives
		/// disconnected; Error mixed with either other state gives warning; Disconnected without
		/// Error gives the green warning; anything else gives warning. Example: 2 connected sites
		/// and 1 disconnected site give good=2, bad=1, unknown=0, which fails the first four tests,
		/// so the result is ImageIndex_Horizon_Warning_Green (174). A null dictionary gives the
		/// plain ENV icon.
		/// </summary>
		private int GetHorizonFolderImageIndexByChildren(Dictionary<string, paRepositoryRecord> children)
		{
			if (children != null)
			{
				int good, bad, unknown;
				CountConnections(children, out good, out bad, out unknown);

				// An empty dictionary passes this test because 0 == 0, so it shows as connected.
				if (good == children.Count)
				{
					return ImageIndex_Horizon_Connected;
				}
				// CountConnections counts Error states as unknown, so an environment whose
				// children are all in Error shows the error icon.
				if (unknown == children.Count)
				{
					return ImageIndex_Horizon_Error;
				}
				if (bad == children.Count)
				{
					return ImageIndex_Horizon_Disconnected;
				}
				if ((unknown != 0 && good != 0) || (unknown != 0 && bad != 0))
				{
					return ImageIndex_Horizon_Warning;
				}
				if (unknown == 0 && bad != 0)
				{
					return ImageIndex_Horizon_Warning_Green;
				}
				// Reached when some children are not site connections, or are in states outside
				// Connected/Disconnected/Error. They add to Count but to no tally; for example,
				// one connected site plus one subfolder gives good=1 and Count=2 and ends here.
				return ImageIndex_Horizon_Warning;
			}
			return ImageIndex_Horizon_ENV;
		}

		/// <summary>
		/// Counts direct children only, without recursion. Children that are not
		/// paXDSiteConnection, and sites in any other state such as WaitingSnapshot, are skipped,
		/// so the three counts can add up to less than children.Count.
		/// </summary>
		private static void CountConnections(Dictionary<string, paRepositoryRecord> children, out int good, out int bad, out int unknown)
		{
			good = 0;
			bad = 0;
			unknown = 0;
			foreach (paRepositoryRecord item in children.Values)
			{
				var record = item as paXDSiteConnection;
				if (record != null)
				{
					switch (record.State)
					{
						case ExtensionConnectionState.Connected:
							good++;
							break;
						case ExtensionConnectionState.Disconnected:
							bad++;
							break;
						case ExtensionConnectionState.Error:
							unknown++;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Picks a hypervisor connection icon from state and product: the state selects the row and
		/// the product the column. vSphere, XenServer and Nutanix have their own Tree_Icon sets.
		/// Hyper-V uses its own set unless volatile is true; then it falls back, like every other
		/// product, to the generic hyper icons. Example: Error gives ImageIndex_HyperRed (10) for a
		/// volatile Hyper-V and ImageIndex_HyperV_error (99) for one that is not volatile.
		/// </summary>
		public static int GetHConnectionImageIndex(ExtensionConnectionState state, ExtensionTypes hypervisorTypes, bool @volatile = false)
		{
			switch (state)
			{
				case ExtensionConnectionState.Connected:
					switch (hypervisorTypes)
					{
						case ExtensionTypes.vSphere:
							return ImageIndex_vCenter_connected;

						case ExtensionTypes.XenServer:
							return ImageIndex_XenServer_connected;
						case ExtensionTypes.Nutanix:
							return ImageIndex_Nutanix_connected;
						case ExtensionTypes.HyperV:
							return @volatile == false ? ImageIndex_HyperV_connected : ImageIndex_HyperConnect;
						default:
							return ImageIndex_HyperConnect;
					}

				// Transitional states have no icons per product: XenServer gets the second yellow
				// slot (13), and every other product, Hyper-V included, gets the first (9).
				case ExtensionConnectionState.SelectingTarget:
				case ExtensionConnectionState.StartingAgent:
				case ExtensionConnectionState.ActionRequestSent:
				case ExtensionConnectionState.WaitingSnapshot:
					switch (hypervisorTypes)
					{
						case ExtensionTypes.vSphere:
							return ImageIndex_HyperYellow;
						case ExtensionTypes.XenServer:
							return ImageIndex_HyperYellow2;
						default:
							return ImageIndex_HyperYellow;
					}

				case ExtensionConnectionState.Error:
					switch (hypervisorTypes)
					{
						case ExtensionTypes.vSphere:
							return ImageIndex_vCenter_error;
						case ExtensionTypes.XenServer:
							return ImageIndex_XenServer_error;
						case ExtensionTypes.Nutanix:
							return ImageIndex_Nutanix_error;
						case ExtensionTypes.HyperV:
							return @volatile == false ? ImageIndex_HyperV_error : ImageIndex_HyperRed;
						default:
							return ImageIndex_HyperRed;
					}
				// An unsupported collector version shows the disconnected icons, the same as the
				// default branch below.
				case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
					switch (hypervisorTypes)
					{
						case ExtensionTypes.vSphere:
							return ImageIndex_vCenter_disconnected;
						case ExtensionTypes.XenServer:
							return ImageIndex_XenServer_disconnected;
						case ExtensionTypes.Nutanix:
							return ImageIndex_Nutanix_disconnected;
						case ExtensionTypes.HyperV:
							return @volatile == false ? ImageIndex_HyperV_disconnected : ImageIndex_HyperDisconnect;
						default:
							return ImageIndex_HyperDisconnect;
					}

				case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
					switch (hypervisorTypes)
					{
						case ExtensionTypes.vSphere:
							return ImageIndex_vCenter_warning;
						case ExtensionTypes.XenServer:
							return ImageIndex_XenServer_warning;
						case ExtensionTypes.Nutanix:
							return ImageIndex_Nutanix_warning;
						case ExtensionTypes.HyperV:
							return @volatile == false ? ImageIndex_HyperV_warning : ImageIndex_Old_HyperVisor;
						default:
							return ImageIndex_Old_HyperVisor;
					}
				// NoState gives the product's neutral icon with no status overlay;
				// GetImageIndexByTypeWithMark and the internal overload pass this state for trees
				// without state.
				case ExtensionConnectionState.NoState:
					switch (hypervisorTypes)
					{
						case ExtensionTypes.vSphere:
							return ImageIndex_vCenter;
						case ExtensionTypes.XenServer:
							return ImageIndex_XenServer;
						case ExtensionTypes.Nutanix:
							return ImageIndex_Nutanix;
						case ExtensionTypes.HyperV:
							return @volatile == false ? ImageIndex_HyperV : ImageIndex_Host;
						default:
							return ImageIndex_Host;

					}

				// Disconnected and every other state not listed show the product's disconnected
				// icon.
				default:
					switch (hypervisorTypes)
					{
						case ExtensionTypes.vSphere:
							return ImageIndex_vCenter_disconnected;
						case ExtensionTypes.XenServer:
							return ImageIndex_XenServer_disconnected;
						case ExtensionTypes.Nutanix:
							return ImageIndex_Nutanix_disconnected;
						case ExtensionTypes.HyperV:
							return @volatile == false ? ImageIndex_HyperV_disconnected : ImageIndex_HyperDisconnect;

						default:
							return ImageIndex_HyperDisconnect;
					}
			}
		}

		/// <summary>
		/// Badged hypervisor icon chosen by product only, with no state. A volatile Hyper-V uses
		/// the host badge (188), and products not listed use the badged hypervisor folder (189).
		/// </summary>
		public static int GetHConnectionImageIndexWithMark(ExtensionTypes hypervisorTypes, bool isVolatile = false)
		{
			switch (hypervisorTypes)
			{
				case ExtensionTypes.vSphere:
					return ImageIndex_vCenter_Mark;
				case ExtensionTypes.XenServer:
					return ImageIndex_XenServer_Mark;
				case ExtensionTypes.Nutanix:
					return ImageIndex_Nutanix_Mark;
				case ExtensionTypes.HyperV:
					return isVolatile == false ? ImageIndex_HyperV_Mark : ImageIndex_Host_Mark;
				default:
					return ImageIndex_HypervisorFolder_Mark;
			}
		}

		/// <summary>
		/// Combines the optional state override with the connection's configured hypervisor type;
		/// connection and its HypervisorConfiguration must be non-null.
		/// </summary>
		private int GetHypervisorImageIndex(paHypervisorConnection connection, ExtensionConnectionState? State = null, bool Volatile = false)
		{
			ExtensionConnectionState state = State ?? connection.State;
			return GetHConnectionImageIndex(state, connection.HypervisorConfiguration.eHypervisorType, Volatile);
		}

		/// <summary>
		/// Picks the machine icon from its client state. All in-progress states, AgentControl
		/// included, share the pending icon (2); Ready and Connected share the connected icon (3);
		/// Error and UpgradeNeeded share the not-connected icon (4); a different agent/console
		/// version gets the old-agent icon (91). Disconnected and every state not listed show the
		/// disabled icon (1).
		/// </summary>
		public static int GetMachineImageByState(eClientState state)
		{
			switch (state)
			{
				case eClientState.Pending:
				case eClientState.Resolving:
				case eClientState.Pinging:
				case eClientState.StartingAgent:
				case eClientState.Connecting:
				case eClientState.Loading:
				case eClientState.Deploying:
					return ImageIndex_Pending;

				case eClientState.AgentControl:
					return ImageIndex_Pending;

				case eClientState.Ready:
				case eClientState.Connected:
					return ImageIndex_Connected;

				case eClientState.Disconnected:
					return ImageIndex_Disabled;

				case eClientState.Error:
				case eClientState.UpgradeNeeded:
					return ImageIndex_NotConnected;
				case eClientState.Different_Agent_Console_Version:
					return ImageIndex_Old_Agent;

				default:
					return ImageIndex_Disabled;
			}
		}
		/// <summary>
		/// Icons for trees that tell inherited nodes from nodes that are not inherited. With
		/// inherit false, each type gets a badged icon whatever its state, and types not listed get
		/// the alert folder (16). With inherit true, connection-like types get their neutral icon
		/// without state. Types not listed in that second switch, such as folders, hypervisor
		/// folders, vSAN and XD containers, go on to GetImageIndexByType with the given states and
		/// volatile set to false.
		/// </summary>
		public int GetImageIndexByTypeWithMark(paRecord record, bool inherit, eClientState? state = null, ExtensionConnectionState? extensionState = null, bool isTreeWithoutState = false)
		{
			if (inherit == false)
			{
				switch (record.EntityType)
				{
					case eEntityType.HRFolder:
					case eEntityType.HFolder:
						return ImageIndex_HypervisorFolder_Mark;
					case eEntityType.Hypervisor:
						paHypervisorConnection hyper = record as paHypervisorConnection;
						// A Hypervisor entity that is not a paHypervisorConnection gets the badged
						// hypervisor folder instead of being dereferenced.
						return hyper != null ? GetHConnectionImageIndexWithMark(hyper.HypervisorConfiguration.eHypervisorType, hyper.IsVolatile) : ImageIndex_HypervisorFolder_Mark;
					case eEntityType.Machine:
						return ImageIndex_GrayPCWithBlueCircle;
					case eEntityType.XDSite:
						return GetXDSiteImageIndexWithMark(record);
					case eEntityType.AWSFolder:
						return ImageIndex_Cloud_SitesMark;
					case eEntityType.AWSConnection:
						return ImageIndex_AWS_Mark;
					case eEntityType.AzureConnection:
						return ImageIndex_Azure_Mark;
					case eEntityType.XDRFolder:
					case eEntityType.XDFolder:
						return GetXDContainerImageIndexWithMark(record as paXDContainer, isTreeWithoutState);
					case eEntityType.NetScalerFolder:
						return ImageIndex_NetScaler_FolderMark;
					case eEntityType.NetScaler:
						return ImageIndex_NetScaler_Mark;
					case eEntityType.LinuxDCFolder:
						return ImageIndex_Linux_Folder_Mark;
					case eEntityType.LinuxDC:
						return ImageIndex_Linux_Mark;
					// Repository folders whose oGuid equals Guid.Empty get the organization badge
					// (185); every other folder, repository or not, gets the alert folder (16).
					case eEntityType.Folder:
						if (record is paRepositoryRecord)
							return GetRepositoryRecordImageIndexWithMark(record as paRepositoryRecord);
						return ImageIndex_AlertFolder;
					default:
						return ImageIndex_AlertFolder;
				}
			}
			switch (record.EntityType)
			{
				case eEntityType.Hypervisor:
					paHypervisorConnection connection = record as paHypervisorConnection;
					// NoState always makes this the product's neutral icon. The record must be a
					// paHypervisorConnection here, since the result of the cast is dereferenced.
					return GetHypervisorImageIndex(connection, ExtensionConnectionState.NoState, connection.IsVolatile);
				case eEntityType.Machine:
					return ImageIndex_Computer;
				case eEntityType.XDSite:
					return GetXDSiteImageIndex(record);
				case eEntityType.AWSFolder:
					return ImageIndex_Cloud_Sites;
				case eEntityType.AWSConnection:
					return ImageIndex_AWS;
				case eEntityType.NetScalerFolder:
					return ImageIndex_NetScaler_Root;
				case eEntityType.NetScaler:
					return ImageIndex_NetScaler_Connection;
				case eEntityType.LinuxDCFolder:
					return ImageIndex_Linux_Folder;
				case eEntityType.LinuxDC:
					return ImageIndex_LinuxTree;
				case eEntityType.AzureConnection:
					return ImageIndex_Azure_SB;
				case eEntityType.AzureResourceGroup:
					return ImageIndex_Azure_RG;
			}
			// The remaining types get the same icons as in a plain tree, using the states the
			// caller supplied.
			return GetImageIndexByType(record, state, extensionState, false, isTreeWithoutState);
		}
		/// <summary>
		/// State-free overload for repository records. Hypervisors are forced to NoState, XD
		/// folders are treated as a tree without state, and hypervisor folders use the mapping that
		/// ignores connection state. Types not listed return 0, and record must be non-null.
		/// </summary>
		internal int GetImageIndexByType(paRepositoryRecord record)
		{
			switch (record.EntityType)
			{
				case eEntityType.Machine:
					return ImageIndex_Computer;
				case eEntityType.HRFolder:
				case eEntityType.HFolder:
					if (record is paHypervisorFolder)
						return GetHFolderByTypeAndState(record as paHypervisorFolder);
					return ImageIndex_HypervisorFolder;
				case eEntityType.vSan:
					return ImageIndex_vSAN_Folder;
				// For Folder records, GetRepositoryRecordImageIndex picks the organization icon
				// (147) or 0 based on oGuid.
				case eEntityType.Folder:
					if (record != null)
						return GetRepositoryRecordImageIndex(record);
					return 0;
				case eEntityType.Hypervisor:
					paHypervisorConnection hyper = record as paHypervisorConnection;
					return GetHypervisorImageIndex(hyper, ExtensionConnectionState.NoState, hyper.IsVolatile);
				case eEntityType.XDRFolder:
				case eEntityType.XDFolder:
					return GetXDFolderImage(record as paXDContainer, true);
				case eEntityType.XDSite:
					return GetXDSiteImageIndex(record);
				case eEntityType.NetScalerFolder:
					return ImageIndex_NetScaler_Root;
				case eEntityType.NetScaler:
					return ImageIndex_NetScaler_Connection;
				case eEntityType.AWSFolder:
					return ImageIndex_Cloud_Sites;
				case eEntityType.AWSConnection:
					return ImageIndex_AWS;
				case eEntityType.LinuxDCFolder:
					return ImageIndex_Linux_Folder;
				case eEntityType.LinuxDC:
					return ImageIndex_LinuxTree;
				case eEntityType.AzureConnection:
					return ImageIndex_Azure_SB;
				case eEntityType.AzureResourceGroup:
					return ImageIndex_Azure_RG;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Badged site icon. Sites that are not Horizon, and records that are not site connections,
		/// share the site badge (45).
		/// </summary>
		private int GetXDSiteImageIndexWithMark(paRecord record)
		{
			var xdSite = record as paXDSiteConnection;
			if (xdSite != null && xdSite.IsHorizon)
			{
				if (xdSite.XDConfiguration.IsHorizonStandard)
				{
					return ImageIndex_Horizon_Mark;
				}
				else
				{
					return ImageIndex_Horizon_Pod_Mark;
				}
			}
			return ImageIndex_XD_SiteMark;
		}

		/// <summary>
		/// Neutral site icon without state, split the same way as the badged form: Horizon standard
		/// ENV (152), Horizon pod (173) or XenDesktop site (36).
		/// </summary>
		private int GetXDSiteImageIndex(paRecord record)
		{
			var xdSite = record as paXDSiteConnection;
			if (xdSite != null && xdSite.IsHorizon)
			{
				if (xdSite.XDConfiguration.IsHorizonStandard)
				{
					return ImageIndex_Horizon_ENV;
				}
				else
				{
					return ImageIndex_Horizon_Pod;
				}
			}
			return ImageIndex_XDSite;
		}

		/// <summary>
		/// Cycles through the five Horizon standard progress frames, 155–159: ProgressIndex 7 gives
		/// 7 % 5 = 2, so 157. ProgressIndex should be non-negative, because the C# remainder keeps
		/// the sign and a negative value would land below the first frame.
		/// </summary>
		internal int GetProgressImageIndexByType(int ProgressIndex)
		{
			int resultIndex = ImageIndex_Horizon_Progress_0;
			return (ProgressIndex % 5) + resultIndex;
		}

		/// <summary>
		/// Progress frame chosen by entity type. Each series is five consecutive frames, so the
		/// result is base + ProgressIndex % 5, and types not listed cycle through 24–28, the
		/// hyper_16 images. Example: AWSConnection with ProgressIndex 12 gives 110 + 2 = 112.
		/// </summary>
		internal int GetProgressImageIndexByType(int ProgressIndex, eEntityType type)
		{
			int resultIndex = ImageIndex_HyperDisconnected, multiplier = 5;
			if (type == eEntityType.AWSConnection)
			{
				resultIndex = ImageIndex_AWS_progress_0;
				multiplier = 5;
			}
			// This if is not chained to the AWS test, but for an AWSConnection every branch of the
			// chain below is false, so the AWS base is kept.
			if (type == eEntityType.AzureConnection)
			{
				resultIndex = ImageIndex_Azure_progress_0;
				multiplier = 5;
			}
			else if (type == eEntityType.NetScaler)
			{
				resultIndex = ImageIndex_NetScaler_Progress0;
				multiplier = 5;
			}
			else if (type == eEntityType.LinuxDC)
			{
				resultIndex = ImageIndex_Linux_Progress0;
			}

			return (ProgressIndex % multiplier) + resultIndex;
		}

		/// <summary>
		/// Progress frame for an extension connection, chosen by product. Hyper-V uses its own
		/// frames unless isHyperVSecure is set; XD and ObviNex share the XenDesktop frames (29–33);
		/// Horizon picks the standard or the pod series; products not listed cycle through the
		/// generic 24–28. Example: vSphere with ProgressIndex 9 gives 130 + 4 = 134.
		/// </summary>
		internal int GetProgressImageIndexByType(int ProgressIndex, ExtensionTypes type, bool isHorizonStandard = false, bool isHyperVSecure = false)
		{
			int resultIndex = ImageIndex_HyperDisconnected;
			switch (type)
			{
				case ExtensionTypes.vSphere:
					resultIndex = ImageIndex_vCenter_progress_0;
					break;
				case ExtensionTypes.XenServer:
					resultIndex = ImageIndex_XenServer_progress_0;
					break;
				case ExtensionTypes.HyperV:
					resultIndex = isHyperVSecure ? ImageIndex_HyperDisconnected : ImageIndex_HyperV_progress_0;
					break;
				case ExtensionTypes.XD:
				case ExtensionTypes.ObviNex:
					resultIndex = ImageIndex_XD_Progress0;
					break;
				case ExtensionTypes.Nutanix:
					resultIndex = ImageIndex_Nutanix_progress_0;
					break;
				case ExtensionTypes.Horizon:
					resultIndex = isHorizonStandard ? ImageIndex_Horizon_Progress_0 : ImageIndex_Horizon_Pod_Progress_0;
					break;
			}

			return (ProgressIndex % 5) + resultIndex;
		}

		/// <summary>
		/// Plain icon for a repository record. Null gives ImageIndex_Folder (0), a record whose
		/// oGuid differs from Guid.Empty also gives 0, and only a Guid.Empty oGuid gives the
		/// organization icon (147).
		/// </summary>
		internal int GetRepositoryRecordImageIndex(paRepositoryRecord record)
		{
			if (record == null)
				return ImageIndex_Folder;
			if (record.oGuid.CompareTo(Guid.Empty) != 0)
				return 0;
			return ImageIndex_Organization;

		}
		/// <summary>
		/// Badged counterpart: the organization badge (185) for a Guid.Empty oGuid, and the alert
		/// folder (16) for null or any other oGuid.
		/// </summary>
		internal int GetRepositoryRecordImageIndexWithMark(paRepositoryRecord record)
		{
			if (record == null)
				return ImageIndex_AlertFolder;
			if (record.oGuid.CompareTo(Guid.Empty) != 0)
				return ImageIndex_AlertFolder;
			return ImageIndex_Organization_Mark;

		}

		/// <summary>
		/// Usual component dispose pattern: on explicit disposal the container disposes the image
		/// list it owns, and on finalization only the base runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the image list in designer style. The images come from this type's
		/// "imageList.ImageStream" resource, and SetKeyName only names slots that already exist in
		/// that stream. So each constant must equal the position of its image in the stream, and a
		/// new image needs both a slot in the stream and a constant with that position.
		/// </summary>
		private void ui()
		{
			this.components = new System.ComponentModel.Container();
			// Resources are looked up by this class's type, so the resource file must stay tied to
			// RepositoryTreeImages.
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(RepositoryTreeImages));
			// Passing components makes the container own the list, which is how Dispose reaches
			// it.
			this.my_image_List = new System.Windows.Forms.ImageList(components);
			//
			// my_image_List
			//
			this.my_image_List.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			// Color.Transparent keys out no pixel color, so any transparency comes from the images
			// themselves.
			this.my_image_List.TransparentColor = System.Drawing.Color.Transparent;
			// Constants and literal slots are mixed here: 1, 2, 7 and 8 equal ImageIndex_Disabled,
			// ImageIndex_Pending, ImageIndex_HyperDisconnect and ImageIndex_HyperConnect.
			this.my_image_List.Images.SetKeyName(ImageIndex_Folder, "folder16.png");
			this.my_image_List.Images.SetKeyName(1, "Disabled.png");
			this.my_image_List.Images.SetKeyName(2, "Pending.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Connected, "connected.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NotConnected, "not connected.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HypervisorFolder, "hypervisor_folder16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_DataCenterAndCluster, "Data-Center-and-cluster.png");
			this.my_image_List.Images.SetKeyName(7, "Hypservisor_disconnected.png");
			this.my_image_List.Images.SetKeyName(8, "Hypservisor_connected.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperYellow, "hyper_yellow_16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperRed, "hyper_red_16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperBlack2, "hyper_black_16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperGreen2, "hyper_green_16.png");
			// Slots 13 and 14 reuse the key names of 9 and 10. A lookup by key returns the first
			// match, while this class always hands out positions.
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperYellow2, "hyper_yellow_16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperRed2, "hyper_red_16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Computer, "Computer16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_AlertFolder, "alert_folder16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_GrayPCWithBlueCircle, "Gray pc with blue circle-  16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_RDPDisconnected, "rdp_idle-2.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_RDPConnected, "rdp_connect-2.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Mstsc, "mstsc-16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_MstscConnected, "Mstsc-connected-16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_AlertHypervisorFolder, "alert_hypervisor_folder16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Host, "Host_16.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperDisconnected, "hyper_16_1.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperA, "hyper_16_a.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperB, "hyper_16_b.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperC, "hyper_16_c.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperD, "hyper_16_d.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Progress0, "progress_0.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Progress1, "progress_1.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Progress2, "progress_2.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Progress3, "progress_3.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Progress4, "progress_4.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_DeliveryGroupFolder, "Delivery_Group_folder.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_DeliveryGroup, "Delivery_Group.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XDSite, "XD_Site.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XDSiteFolder, "XD_Sites_Folder.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Brokers, "Brokers.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Disconnected, "Xd_disconnected.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Connected, "Xd_connected.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Red, "XD_red.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_Yellow, "XD_yellow.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_BrokerMark, "brokers with blue badge.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_DeliveryGroupFolderMark, "DG with blue badge.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_SiteMark, "Site with blue badge.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_XD_XDSiteMark, "XD site with blue badge.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Big_Add_Cloud, "add_Cloud (2).png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Small_Add_Cloud, "Add_Cloud.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Plain_Cloud, "Cloud.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Connect_Cloud, "cloud_connected.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Disconnect_Cloud, "cloud_disconnected.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Progress0, "Cloud_progress_0.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Progress1, "Cloud_progress_1.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Progress2, "Cloud_progress_2.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Progress3, "Cloud_progress_3.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Progress4, "Cloud_progress_4.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Settings, "Cloud_Setting.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Sites, "Cloud_sites.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Big_Add_Cloud_With_V, "Cloud_v.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_Error, "Cloud_progress_error.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Plain_CloudMark, "Cloud_!.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Cloud_SitesMark, "Cloud_sites_!.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Connect, "NetScaler_connect.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Disconnet, "NetScaler_disconnect.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Progress0, "NetScaler_progress_0.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Progress1, "NetScaler_progress_1.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Progress2, "NetScaler_progress_2.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Progress3, "NetScaler_progress_3.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Progress4, "NetScaler_progress_4.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Red, "NetScaler_red.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_FolderMark, "NetScaler_sites_!.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Root, "NetScaler_sites.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Yellow, "NetScaler_yellow.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Connection, "NetScaler.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_NetScaler_Mark, "NetScaler_!.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Folder, "Linux_folder.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Mark, "Linux_!.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Connect, "Linux_connect.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Disconnect, "Linux_disconnect.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Progress0, "Linux_progress_0.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Progress1, "Linux_progress_1.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Progress2, "Linux_progress_2.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Progress3, "Linux_progress_3.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Progress4, "Linux_progress_4.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Alert, "Linux_progress_alert.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Error, "Linux_progress_error.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_Folder_Mark, "Linux_sites_!.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_vSAN_Folder, "vSAN-1.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_LinuxTree, "Linux_tree.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_vSAN_Folder_Error, "icc_vSAN_warning.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Old_Agent, "ic_old_agent.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Old_Cloud, "ic_old_cloud.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Old_HyperVisor, "ic_old_hypervisor.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Old_NetScaler, "ic_old_Netscaler.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Old_XenDesktop, "ic_old_XD.png");
			// The EUC environment folder sits at 96, between the old-version icons and the Hyper-V
			// set, matching its constant.
			this.my_image_List.Images.SetKeyName(ImageIndex_EucEnvironmentFolder, "Tree_Icon_EUC_Environment.bmp");
			//
			// Tree_Icon_HyperV
			//
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_connected, "Tree_Icon_HyperV_connected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_disconnected, "Tree_Icon_HyperV_disconnected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_error, "Tree_Icon_HyperV_error.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_progress_0, "Tree_Icon_HyperV_progress_0.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_progress_1, "Tree_Icon_HyperV_progress_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_progress_2, "Tree_Icon_HyperV_progress_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_progress_3, "Tree_Icon_HyperV_progress_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_progress_4, "Tree_Icon_HyperV_progress_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_warning, "Tree_Icon_HyperV_warrning.bmp");
			//
			// Tree_Icon_AWS
			//
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS, "Tree_Icon_AWS.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_connected, "Tree_Icon_AWS_connected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_disconnected, "Tree_Icon_AWS_disconnected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_error, "Tree_Icon_AWS_error.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_progress_0, "Tree_Icon_AWS_progress_0.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_progress_1, "Tree_Icon_AWS_progress_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_progress_2, "Tree_Icon_AWS_progress_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_progress_3, "Tree_Icon_AWS_progress_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_progress_4, "Tree_Icon_AWS_progress_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_warning, "Tree_Icon_AWS_warning.bmp");
			//
			// Tree_Icon_Nutanix
			//
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix, "Tree_Icon_Nutanix.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_connected, "Tree_Icon_Nutanix_connected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_disconnected, "Tree_Icon_Nutanix_disconnected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_error, "Tree_Icon_Nutanix_error.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_progress_0, "Tree_Icon_Nutanix_progress_0.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_progress_1, "Tree_Icon_Nutanix_progress_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_progress_2, "Tree_Icon_Nutanix_progress_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_progress_3, "Tree_Icon_Nutanix_progress_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_progress_4, "Tree_Icon_Nutanix_progress_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_warning, "Tree_Icon_Nutanix_warning.bmp");
			//
			// Tree_Icon_vCenter
			//
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter, "Tree_Icon_vCenter.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_connected, "Tree_Icon_vCenter_connected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_disconnected, "Tree_Icon_vCenter_disconnected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_error, "Tree_Icon_vCenter_error.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_progress_0, "Tree_Icon_vCenter_progress_0.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_progress_1, "Tree_Icon_vCenter_progress_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_progress_2, "Tree_Icon_vCenter_progress_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_progress_3, "Tree_Icon_vCenter_progress_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_progress_4, "Tree_Icon_vCenter_progress_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_warning, "Tree_Icon_vCenter_warning.bmp");
			//
			// Tree_Icon_XenServer
			//
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer, "Tree_Icon_XenServer.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_connected, "Tree_Icon_XenServer_connected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_disconnected, "Tree_Icon_XenServer_disconnected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_error, "Tree_Icon_XenServer_error.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_progress_0, "Tree_Icon_XenServer_progress_0.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_progress_1, "Tree_Icon_XenServer_progress_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_progress_2, "Tree_Icon_XenServer_progress_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_progress_3, "Tree_Icon_XenServer_progress_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_progress_4, "Tree_Icon_XenServer_progress_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_warning, "Tree_Icon_XenServer_warning.bmp");
			// Slots 146–149 here are out of product order: the plain Hyper-V icon (148) and Linux
			// connected (149) live here rather than in their blocks.
			this.my_image_List.Images.SetKeyName(ImageIndex_Datacenter, "Tree_Icon_Datacenter.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Organization, "Tree_Icon_Organization.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV, "Tree_Icon_HyperV.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Linux_connected, "Tree_Icon_Linux_connected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_ConnectionServer, "Tree_Icon_Horizon_connectionServer.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_DesktopPool, "Tree_Icon_Horizon_Desktop_Pool.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_ENV, "Tree_Icon_Horizon_ENV.bmp");
			// The Horizon ENV images are numbered by suffix: _1 to _9 fill slots 153–161, while
			// _10 sits at 174 as the green warning.
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Connected, "Tree_Icon_Horizon_ENV_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Disconnected, "Tree_Icon_Horizon_ENV_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Progress_0, "Tree_Icon_Horizon_ENV_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Progress_1, "Tree_Icon_Horizon_ENV_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Progress_2, "Tree_Icon_Horizon_ENV_5.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Progress_3, "Tree_Icon_Horizon_ENV_6.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Progress_4, "Tree_Icon_Horizon_ENV_7.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Error, "Tree_Icon_Horizon_ENV_8.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Warning, "Tree_Icon_Horizon_ENV_9.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_DesktopPoolsGroup, "Tree_Icon_Horizon_PoolGroup.bmp");
			// The pod series mirrors the ENV series at 163–171, with the plain pod icon at 173.
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Connected, "Tree_Icon_Horizon_POD_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Disconnected, "Tree_Icon_Horizon_POD_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Progress_0, "Tree_Icon_Horizon_POD_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Progress_1, "Tree_Icon_Horizon_POD_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Progress_2, "Tree_Icon_Horizon_POD_5.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Progress_3, "Tree_Icon_Horizon_POD_6.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Progress_4, "Tree_Icon_Horizon_POD_7.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Error, "Tree_Icon_Horizon_POD_8.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Warning, "Tree_Icon_Horizon_POD_9.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_WaitingForSnapshot, "Tree_Icon_Horizon_POD_10.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod, "Tree_Icon_Horizon_POD.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Warning_Green, "Tree_Icon_Horizon_ENV_10.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_FarmsGroup, "Farms_Folder.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Farm, "Farm.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_RDS_Pool, "RDS_Pool.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_AWS_Mark, "Tree_Icon_AWS_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Datacenter_Mark, "Tree_Icon_Datacenter_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_EucEnvironment_Mark, "Tree_Icon_EUC_Environment_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Mark, "Tree_Icon_Horizon_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Horizon_Pod_Mark, "Tree_Icon_Horizon_POD_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HyperV_Mark, "Tree_Icon_Hyper_V_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Nutanix_Mark, "Tree_Icon_Nutanix_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Organization_Mark, "Tree_Icon_Organization_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_vCenter_Mark, "Tree_Icon_vCenter_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_XenServer_Mark, "Tree_Icon_XenServer_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Host_Mark, "Host_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_HypervisorFolder_Mark, "hypervisor_folder_Mark.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_RG, "Tree_Icon_Azure_RG.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_SB, "Tree_Icon_Azure_Sub.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_connected, "Tree_Icon_Azure_Sub_Connected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_disconnected, "Tree_Icon_Azure_Sub_Disconnected.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_progress_0, "Tree_Icon_Azure_Sub_Prog_0.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_progress_1, "Tree_Icon_Azure_Sub_Prog_1.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_progress_2, "Tree_Icon_Azure_Sub_Prog_2.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_progress_3, "Tree_Icon_Azure_Sub_Prog_3.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_progress_4, "Tree_Icon_Azure_Sub_Prog_4.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_Error,"Tree_Icon_Azure_Error.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_Mark,"TreeIcon_Azure_Sub_Mark.png");
			this.my_image_List.Images.SetKeyName(201, "TreeIcon_Azure_Sub.png");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_Warning,"Tree_Icon_Azure_Warning.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_Avd,"Tree_Icon_Azure_Avd.bmp");
			this.my_image_List.Images.SetKeyName(ImageIndex_Azure_Avd_HostPool,"Tree_Icon_Azure_Avd_HostPool.bmp");

		}
		/// <summary>
		/// Number of frames in each progress series, for example 29–33 for XenDesktop.
		/// </summary>
		const int SeveralIcons_Number = 5;
		#region images constant

		/// <summary>
		/// Positions in the serialized image stream. They are grouped by product but not always in
		/// numeric order: badges sit at 178–189 and Azure at 190–204. Two constants should share a
		/// value only if they are meant to show the same image.
		/// </summary>
		public const int ImageIndex_Folder = 0;
		public const int ImageIndex_Disabled = 1;
		public const int ImageIndex_Pending = 2;
		public const int ImageIndex_Connected = 3;
		public const int ImageIndex_NotConnected = 4;
		public const int ImageIndex_HypervisorFolder = 5;
		/// <summary>
		/// The badge slot is kept next to its plain icon in the source, though its number lies in
		/// the 178–189 badge range.
		/// </summary>
		public const int ImageIndex_HypervisorFolder_Mark = 189;
		public const int ImageIndex_DataCenterAndCluster = 6;
		public const int ImageIndex_HyperDisconnect = 7;
		public const int ImageIndex_HyperConnect = 8;
		public const int ImageIndex_HyperYellow = 9;
		public const int ImageIndex_HyperRed = 10;
		public const int ImageIndex_HyperBlack2 = 11;
		public const int ImageIndex_HyperGreen2 = 12;
		public const int ImageIndex_HyperYellow2 = 13;
		public const int ImageIndex_HyperRed2 = 14;
		public const int ImageIndex_Computer = 15;
		public const int ImageIndex_AlertFolder = 16;

		public const int ImageIndex_GrayPCWithBlueCircle = 17;
		public const int ImageIndex_RDPDisconnected = 18;
		public const int ImageIndex_RDPConnected = 19;
		public const int ImageIndex_Mstsc = 20;
		public const int ImageIndex_MstscConnected = 21;
		public const int ImageIndex_AlertHypervisorFolder = 22;

		public const int ImageIndex_Host = 23;
		public const int ImageIndex_Host_Mark = 188;
		/// <summary>
		/// Base of the five generic frames, 24–28, that the progress methods fall back to.
		/// </summary>
		public const int ImageIndex_HyperDisconnected = 24;
		public const int ImageIndex_HyperA = 25;
		public const int ImageIndex_HyperB = 26;
		public const int ImageIndex_HyperC = 27;
		public const int ImageIndex_HyperD = 28;

		/// <summary>
		/// XenDesktop progress frames, also used for ObviNex extensions.
		/// </summary>
		public const int ImageIndex_XD_Progress0 = 29;
		public const int ImageIndex_XD_Progress1 = 30;
		public const int ImageIndex_XD_Progress2 = 31;
		public const int ImageIndex_XD_Progress3 = 32;
		public const int ImageIndex_XD_Progress4 = 33;
		public const int ImageIndex_DeliveryGroupFolder = 34;
		public const int ImageIndex_DeliveryGroup = 35;

		public const int ImageIndex_XDSite = 36;
		public const int ImageIndex_XDSiteFolder = 37;

		public const int ImageIndex_EucEnvironmentFolder = 96;
		public const int ImageIndex_EucEnvironment_Mark = 180;

		public const int ImageIndex_Brokers = 38;
		public const int ImageIndex_XD_Disconnected = 39;
		public const int ImageIndex_XD_Connected = 40;
		public const int ImageIndex_XD_Red = 41;
		public const int ImageIndex_XD_Yellow = 42;
		public const int ImageIndex_XD_BrokerMark = 43;
		public const int ImageIndex_XD_DeliveryGroupFolderMark = 44;
		public const int ImageIndex_XD_SiteMark = 45;
		public const int ImageIndex_XD_XDSiteMark = 46;

		public const int ImageIndex_Big_Add_Cloud = 47;
		public const int ImageIndex_Small_Add_Cloud = 48;
		public const int ImageIndex_Plain_Cloud = 49;
		public const int ImageIndex_Connect_Cloud = 50;
		public const int ImageIndex_Disconnect_Cloud = 51;
		public const int ImageIndex_Cloud_Progress0 = 52;
		public const int ImageIndex_Cloud_Progress1 = 53;
		public const int ImageIndex_Cloud_Progress2 = 54;
		public const int ImageIndex_Cloud_Progress3 = 55;
		public const int ImageIndex_Cloud_Progress4 = 56;

		public const int ImageIndex_Cloud_Settings = 57;
		public const int ImageIndex_Cloud_Sites = 58;
		public const int ImageIndex_Big_Add_Cloud_With_V = 59;
		public const int ImageIndex_Cloud_Error = 60;
		public const int ImageIndex_Plain_CloudMark = 61;
		public const int ImageIndex_Cloud_SitesMark = 62;

		public const int ImageIndex_NetScaler_Connect = 63;
		public const int ImageIndex_NetScaler_Disconnet = 64;
		public const int ImageIndex_NetScaler_Progress0 = 65;
		public const int ImageIndex_NetScaler_Progress1 = 66;
		public const int ImageIndex_NetScaler_Progress2 = 67;
		public const int ImageIndex_NetScaler_Progress3 = 68;
		public const int ImageIndex_NetScaler_Progress4 = 69;
		public const int ImageIndex_NetScaler_Red = 70;
		public const int ImageIndex_NetScaler_FolderMark = 71;
		public const int ImageIndex_NetScaler_Root = 72;
		public const int ImageIndex_NetScaler_Yellow = 73;
		public const int ImageIndex_NetScaler_Connection = 74;
		public const int ImageIndex_NetScaler_Mark = 75;

		public const int ImageIndex_Linux_Folder = 76;
		public const int ImageIndex_Linux_Mark = 77;
		public const int ImageIndex_Linux_Connect = 78;
		public const int ImageIndex_Linux_Disconnect = 79;
		public const int ImageIndex_Linux_Progress0 = 80;
		public const int ImageIndex_Linux_Progress1 = 81;
		public const int ImageIndex_Linux_Progress2 = 82;
		public const int ImageIndex_Linux_Progress3 = 83;
		public const int ImageIndex_Linux_Progress4 = 84;
		public const int ImageIndex_Linux_Alert = 85;
		public const int ImageIndex_Linux_Error = 86;
		public const int ImageIndex_Linux_Folder_Mark = 87;

		public const int ImageIndex_vSAN_Folder = 88;//hypervisor folder
		/// <summary>
		/// The vSAN error icon is 90, after the Linux tree icon at 89.
		/// </summary>
		public const int ImageIndex_vSAN_Folder_Error = 90;
		public const int ImageIndex_LinuxTree = 89;
		public const int ImageIndex_Old_Agent = 91;
		public const int ImageIndex_Old_Cloud = 92;
		public const int ImageIndex_Old_HyperVisor = 93;
		public const int ImageIndex_Old_NetScaler = 94;
		public const int ImageIndex_Old_XenDesktop = 95;
		/// <summary>
		/// The plain Hyper-V icon lives at 148, outside the 97–105 Hyper-V block.
		/// </summary>
		public const int ImageIndex_HyperV = 148;

		public const int ImageIndex_HyperV_connected = 97;
		public const int ImageIndex_HyperV_disconnected = 98;
		public const int ImageIndex_HyperV_error = 99;
		public const int ImageIndex_HyperV_progress_0 = 100;
		public const int ImageIndex_HyperV_progress_1 = 101;
		public const int ImageIndex_HyperV_progress_2 = 102;
		public const int ImageIndex_HyperV_progress_3 = 103;
		public const int ImageIndex_HyperV_progress_4 = 104;
		public const int ImageIndex_HyperV_warning = 105;
		public const int ImageIndex_HyperV_Mark = 183;

		/// <summary>
		/// The AWS block puts a plain icon at 106 before the usual connected-to-warning layout; its
		/// badge is at 178.
		/// </summary>
		public const int ImageIndex_AWS = 106;
		public const int ImageIndex_AWS_connected = 107;
		public const int ImageIndex_AWS_disconnected = 108;
		public const int ImageIndex_AWS_error = 109;
		public const int ImageIndex_AWS_progress_0 = 110;
		public const int ImageIndex_AWS_progress_1 = 111;
		public const int ImageIndex_AWS_progress_2 = 112;
		public const int ImageIndex_AWS_progress_3 = 113;
		public const int ImageIndex_AWS_progress_4 = 114;
		public const int ImageIndex_AWS_warning = 115;
		public const int ImageIndex_AWS_Mark = 178;


		public const int ImageIndex_Nutanix = 116;
		public const int ImageIndex_Nutanix_connected = 117;
		public const int ImageIndex_Nutanix_disconnected = 118;
		public const int ImageIndex_Nutanix_error = 119;
		public const int ImageIndex_Nutanix_progress_0 = 120;
		public const int ImageIndex_Nutanix_progress_1 = 121;
		public const int ImageIndex_Nutanix_progress_2 = 122;
		public const int ImageIndex_Nutanix_progress_3 = 123;
		public const int ImageIndex_Nutanix_progress_4 = 124;
		public const int ImageIndex_Nutanix_warning = 125;
		public const int ImageIndex_Nutanix_Mark = 184;

		public const int ImageIndex_vCenter = 126;
		public const int ImageIndex_vCenter_connected = 127;
		public const int ImageIndex_vCenter_disconnected = 128;
		public const int ImageIndex_vCenter_error = 129;
		public const int ImageIndex_vCenter_progress_0 = 130;
		public const int ImageIndex_vCenter_progress_1 = 131;
		public const int ImageIndex_vCenter_progress_2 = 132;
		public const int ImageIndex_vCenter_progress_3 = 133;
		public const int ImageIndex_vCenter_progress_4 = 134;
		public const int ImageIndex_vCenter_warning = 135;
		public const int ImageIndex_vCenter_Mark = 186;

		public const int ImageIndex_XenServer = 136;
		public const int ImageIndex_XenServer_connected = 137;
		public const int ImageIndex_XenServer_disconnected = 138;
		public const int ImageIndex_XenServer_error = 139;
		public const int ImageIndex_XenServer_progress_0 = 140;
		public const int ImageIndex_XenServer_progress_1 = 141;
		public const int ImageIndex_XenServer_progress_2 = 142;
		public const int ImageIndex_XenServer_progress_3 = 143;
		public const int ImageIndex_XenServer_progress_4 = 144;
		public const int ImageIndex_XenServer_warning = 145;
		public const int ImageIndex_XenServer_Mark = 187;

		public const int ImageIndex_Datacenter = 146;
		public const int ImageIndex_Datacenter_Mark = 179;

		public const int ImageIndex_Organization = 147;
		public const int ImageIndex_Organization_Mark = 185;
		public const int ImageIndex_Linux_connected = 149;

		public const int ImageIndex_ConnectionServer = 150;
		public const int ImageIndex_DesktopPool = 151;

		/// <summary>
		/// Horizon standard set: plain ENV, connected, disconnected, five progress frames, error,
		/// then warning.
		/// </summary>
		public const int ImageIndex_Horizon_ENV = 152;
		public const int ImageIndex_Horizon_Connected = 153;
		public const int ImageIndex_Horizon_Disconnected = 154;
		public const int ImageIndex_Horizon_Progress_0 = 155;
		public const int ImageIndex_Horizon_Progress_1 = 156;
		public const int ImageIndex_Horizon_Progress_2 = 157;
		public const int ImageIndex_Horizon_Progress_3 = 158;
		public const int ImageIndex_Horizon_Progress_4 = 159;
		public const int ImageIndex_Horizon_Error = 160;
		public const int ImageIndex_Horizon_Warning = 161;
		/// <summary>
		/// Shown when an environment has disconnected sites, no sites in error, and not every child
		/// disconnected.
		/// </summary>
		public const int ImageIndex_Horizon_Warning_Green = 174;
		public const int ImageIndex_Horizon_Mark = 181;

		public const int ImageIndex_DesktopPoolsGroup = 162;
		public const int ImageIndex_Horizon_Pod_Connected = 163;
		public const int ImageIndex_Horizon_Pod_Disconnected = 164;
		public const int ImageIndex_Horizon_Pod_Progress_0 = 165;
		public const int ImageIndex_Horizon_Pod_Progress_1 = 166;
		public const int ImageIndex_Horizon_Pod_Progress_2 = 167;
		public const int ImageIndex_Horizon_Pod_Progress_3 = 168;
		public const int ImageIndex_Horizon_Pod_Progress_4 = 169;
		public const int ImageIndex_Horizon_Pod_Error = 170;
		public const int ImageIndex_Horizon_Pod_Warning = 171;
		public const int ImageIndex_Horizon_Pod_WaitingForSnapshot = 172; // not used
		public const int ImageIndex_Horizon_Pod = 173;
		public const int ImageIndex_Horizon_Pod_Mark = 182;

		public const int ImageIndex_FarmsGroup = 175;
		public const int ImageIndex_Farm = 176;
		public const int ImageIndex_RDS_Pool = 177;

		/// <summary>
		/// Azure subscription set; the progress frames 194–198 serve the Azure branch of the
		/// entity-type progress method.
		/// </summary>
		public const int ImageIndex_Azure_RG = 190;
		public const int ImageIndex_Azure_SB = 191;
		public const int ImageIndex_Azure_connected = 192;
		public const int ImageIndex_Azure_disconnected = 193;
		public const int ImageIndex_Azure_progress_0 = 194;
		public const int ImageIndex_Azure_progress_1 = 195;
		public const int ImageIndex_Azure_progress_2 = 196;
		public const int ImageIndex_Azure_progress_3 = 197;
		public const int ImageIndex_Azure_progress_4 = 198;
		public const int ImageIndex_Azure_Error = 199;
		public const int ImageIndex_Azure_Mark = 200;
		/// <summary>
		/// The warning slot is 202; 200 holds the badge.
		/// </summary>
		public const int ImageIndex_Azure_Warning = 202;
		public const int ImageIndex_Azure_Avd = 203;
		public const int ImageIndex_Azure_Avd_HostPool = 204;




		#endregion

	}
}
