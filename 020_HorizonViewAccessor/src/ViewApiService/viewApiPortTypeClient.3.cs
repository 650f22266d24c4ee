/*
 * These are client proxy methods for a service contract, and each one sends a single operation
 * over the WCF channel that ClientBase provides. The methods come in two shapes. In the direct
 * shape, the arguments go straight to base.Channel, and the channel's result or void comes back
 * unchanged. In the wrapped shape, methods come in pairs: a public overload copies its arguments
 * into a request object and calls the hidden explicit interface implementation through a cast to
 * viewApiPortType, which forwards that request to the channel. The overload then either returns
 * the response's returnval or drops the response. No method here catches exceptions, so any fault
 * or communication error from the channel reaches the caller.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Runtime.Serialization.Json;
namespace HorizonViewAccessor.ViewApiService
{
	public partial class viewApiPortTypeClient : ClientBase<viewApiPortType>, viewApiPortType
	{
	#region Service Operations
		/// <summary>
		/// This explicitly implements the contract member that takes the whole request message. It
		/// can only be reached through a viewApiPortType reference. EditorBrowsable Advanced hides
		/// it from default IntelliSense lists, so callers are steered to the overload that takes
		/// separate arguments.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		VirtualCenter_UpdateResponse viewApiPortType.
				VirtualCenter_Update(VirtualCenter_UpdateRequest request)
		{
			return base.Channel.VirtualCenter_Update(request);
		}

		/// <summary>
		/// The contract for this operation takes a wrapped message, not separate parameters, so
		/// this overload builds that message from the VirtualCenter reference, id and updates.
		/// </summary>
		public void VirtualCenter_Update(ManagedObjectReference _this, VirtualCenterId id, 
				MapEntry[] updates)
		{
			// The cast in the final step is needed. The request-taking method is an explicit
			// interface implementation, so it cannot be named on this class directly, and without
			// the cast the call would not compile.
			VirtualCenter_UpdateRequest inValue = new VirtualCenter_UpdateRequest();
			inValue._this = _this;
			inValue.id = id;
			// The request holds the caller's array reference itself, not a copy. A null updates
			// array is sent as null, and no check for empty or duplicate entries is made here.
			inValue.updates = updates;
			((viewApiPortType)this).VirtualCenter_Update(inValue);
		}
		#endregion
		/// <summary>
		/// This is the direct shape. The contract takes _this and id as separate parameters, so no
		/// request wrapper is built and the call goes straight to the channel.
		/// </summary>
		public void VirtualCenter_Delete(ManagedObjectReference _this, VirtualCenterId id)
		{
			base.Channel.VirtualCenter_Delete(_this, id);
		}

		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCResponse viewApiPortType.
				VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMC(VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCRequest request)
		{
			return base.Channel.VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMC(request);
		}

		/// <summary>
		/// Only the response's returnval field is handed back, so callers never see the wrapper.
		/// Nothing here replaces a null returnval with an empty array.
		/// </summary>
		public UnsupportedDesktopOrFarmDetails[] VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMC(ManagedObjectReference _this, VirtualCenterId id)
		{
			VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCRequest inValue = new VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCRequest();
			inValue._this = _this;
			inValue.id = id;
			VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCResponse retVal = ((viewApiPortType)this).VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMC(inValue);
			return retVal.returnval;
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// The query operations pass straight through. The QueryDefinition reaches the channel
		/// unchanged, and the count is whatever int the service returns.
		/// </summary>
		public int QueryService_GetCount(ManagedObjectReference _this, 
				QueryDefinition definition)
		{
			return base.Channel.QueryService_GetCount(_this, definition);
		}

		public QueryResults QueryService_Query(ManagedObjectReference _this, 
				QueryDefinition definition)
		{
			return base.Channel.QueryService_Query(_this, definition);
		}

		public QueryResults QueryService_Create(ManagedObjectReference _this, 
				QueryDefinition definition)
		{
			return base.Channel.QueryService_Create(_this, definition);
		}

		/// <summary>
		/// GetNext and Delete take a QueryId instead of a definition. This proxy keeps no record of
		/// query ids between calls, so whatever id the caller supplies is sent as it is.
		/// </summary>
		public QueryResults QueryService_GetNext(ManagedObjectReference _this, QueryId id)
		{
			return base.Channel.QueryService_GetNext(_this, id);
		}

		public void QueryService_Delete(ManagedObjectReference _this, QueryId id)
		{
			base.Channel.QueryService_Delete(_this, id);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		QueryService_DeleteByIdsResponse viewApiPortType.
				QueryService_DeleteByIds(QueryService_DeleteByIdsRequest request)
		{
			return base.Channel.QueryService_DeleteByIds(request);
		}

		/// <summary>
		/// This is the batch form of the query delete, and the whole ids array travels in one
		/// request. No value from the response is returned, so the method finishes quietly unless
		/// the channel throws.
		/// </summary>
		public void QueryService_DeleteByIds(ManagedObjectReference _this, 
				QueryId[] ids)
		{
			QueryService_DeleteByIdsRequest inValue = new QueryService_DeleteByIdsRequest();
			inValue._this = _this;
			inValue.ids = ids;
			QueryService_DeleteByIdsResponse retVal = ((viewApiPortType)this).QueryService_DeleteByIds(inValue);
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// Only the target reference is sent, and no id or definition goes with it.
		/// </summary>
		public void QueryService_DeleteAll(ManagedObjectReference _this)
		{
			base.Channel.QueryService_DeleteAll(_this);
		}

		/// <summary>
		/// The returned ApplicationId is the key type that the Get, Update, Delete and summary
		/// methods below take as their id argument.
		/// </summary>
		public ApplicationId Application_Create(ManagedObjectReference _this, 
				ApplicationSpec spec)
		{
			return base.Channel.Application_Create(_this, spec);
		}

		public ApplicationInfo Application_Get(ManagedObjectReference _this, 
				ApplicationId id)
		{
			return base.Channel.Application_Get(_this, id);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Application_UpdateResponse viewApiPortType.
				Application_Update(Application_UpdateRequest request)
		{
			return base.Channel.Application_Update(request);
		}

		/// <summary>
		/// Each MapEntry in updates is forwarded untouched inside the request. The proxy does not
		/// validate keys or values, so any rejection comes back from the service as a fault.
		/// </summary>
		public void Application_Update(ManagedObjectReference _this, 
				ApplicationId id, MapEntry[] updates)
		{
			Application_UpdateRequest inValue = new Application_UpdateRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.updates = updates;
			Application_UpdateResponse retVal = ((viewApiPortType)this).Application_Update(inValue);
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// This is a direct single-id delete. The batch equivalent, Application_DeleteApplications,
		/// goes through a request wrapper instead.
		/// </summary>
		public void Application_Delete(ManagedObjectReference _this, 
				ApplicationId id)
		{
			base.Channel.Application_Delete(_this, id);
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// The single-id summary view is fetched directly. The plural form just below needs a
		/// wrapper because its contract operation takes a message object.
		/// </summary>
		public ApplicationSummaryView Application_GetSummaryView(
				ManagedObjectReference _this, ApplicationId id)
		{
			return base.Channel.Application_GetSummaryView(_this, id);
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Application_GetSummaryViewsResponse viewApiPortType.
				Application_GetSummaryViews(Application_GetSummaryViewsRequest request)
		{
			return base.Channel.Application_GetSummaryViews(request);
		}

		/// <summary>
		/// For example, passing three ApplicationIds puts that same three-element array into the
		/// request. The array returned is the response's returnval, and its length and order are
		/// set by the service, not by this method.
		/// </summary>
		public ApplicationSummaryView[] Application_GetSummaryViews(
				ManagedObjectReference _this, ApplicationId[] ids)
		{
			Application_GetSummaryViewsRequest inValue = new Application_GetSummaryViewsRequest();
			inValue._this = _this;
			inValue.ids = ids;
			Application_GetSummaryViewsResponse retVal = ((viewApiPortType)this).Application_GetSummaryViews(inValue);
			return retVal.returnval;
		}
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Application_ListGAECompatibleApplicationsResponse viewApiPortType.
				Application_ListGAECompatibleApplications(
				Application_ListGAECompatibleApplicationsRequest request)
		{
			return base.Channel.Application_ListGAECompatibleApplications(request);
		}

		/// <summary>
		/// The only inputs are the target reference and the global application entitlement id. The
		/// result is taken from the response's returnval without filtering.
		/// </summary>
		public ApplicationSummaryView[] Application_ListGAECompatibleApplications(
				ManagedObjectReference _this, 
				GlobalApplicationEntitlementId globalApplicationEntitlement)
		{
			Application_ListGAECompatibleApplicationsRequest inValue = new Application_ListGAECompatibleApplicationsRequest();
			inValue._this = _this;
			inValue.globalApplicationEntitlement = globalApplicationEntitlement;
			Application_ListGAECompatibleApplicationsResponse retVal = ((viewApiPortType)this).Application_ListGAECompatibleApplications(inValue);
			return retVal.returnval;
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Application_DeleteApplicationsResponse viewApiPortType.
				Application_DeleteApplications(Application_DeleteApplicationsRequest request)
		{
			return base.Channel.Application_DeleteApplications(request);
		}

		/// <summary>
		/// The ids array is sent as one batch in a single request, and no value from the response
		/// reaches the caller.
		/// </summary>
		public void Application_DeleteApplications(ManagedObjectReference _this, 
				ApplicationId[] ids)
		{
			Application_DeleteApplicationsRequest inValue = new Application_DeleteApplicationsRequest();
			inValue._this = _this;
			inValue.ids = ids;
			Application_DeleteApplicationsResponse retVal = ((viewApiPortType)this).Application_DeleteApplications(inValue);
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// A single icon is fetched by id over the direct channel call. The batch lookup below uses
		/// the wrapped shape.
		/// </summary>
		public ApplicationIconInfo ApplicationIcon_Get(ManagedObjectReference _this, 
				ApplicationIconId id)
		{
			return base.Channel.ApplicationIcon_Get(_this, id);
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		ApplicationIcon_GetInfosResponse viewApiPortType.
				ApplicationIcon_GetInfos(ApplicationIcon_GetInfosRequest request)
		{
			return base.Channel.ApplicationIcon_GetInfos(request);
		}

		/// <summary>
		/// The ids array goes into one request, and the matching infos come back as the response's
		/// returnval in whatever order the service uses.
		/// </summary>
		public ApplicationIconInfo[] ApplicationIcon_GetInfos(
				ManagedObjectReference _this, ApplicationIconId[] ids)
		{
			ApplicationIcon_GetInfosRequest inValue = new ApplicationIcon_GetInfosRequest();
			inValue._this = _this;
			inValue.ids = ids;
			ApplicationIcon_GetInfosResponse retVal = ((viewApiPortType)this).ApplicationIcon_GetInfos(inValue);
			return retVal.returnval;
		}
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		ApplicationIcon_GetByApplicationsResponse viewApiPortType.
				ApplicationIcon_GetByApplications(
				ApplicationIcon_GetByApplicationsRequest request)
		{
			return base.Channel.ApplicationIcon_GetByApplications(request);
		}

		/// <summary>
		/// Height and width are copied into separate request fields in that order. For example,
		/// height 64 and width 48 are sent as height=64 and width=48, and swapping the arguments at
		/// the call site would request the transposed size. No range check is made here, so zero or
		/// negative sizes are sent unchanged.
		/// </summary>
		public ApplicationIconInfo[] ApplicationIcon_GetByApplications(
				ManagedObjectReference _this, int height, int width, 
				ApplicationId[] ids)
		{
			ApplicationIcon_GetByApplicationsRequest inValue = new ApplicationIcon_GetByApplicationsRequest();
			inValue._this = _this;
			inValue.height = height;
			inValue.width = width;
			inValue.ids = ids;
			ApplicationIcon_GetByApplicationsResponse retVal = ((viewApiPortType)this).ApplicationIcon_GetByApplications(inValue);
			return retVal.returnval;
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		ApplicationIcon_GetSummaryViewByApplicationsResponse viewApiPortType.
				ApplicationIcon_GetSummaryViewByApplications(
				ApplicationIcon_GetSummaryViewByApplicationsRequest request)
		{
			return base.Channel.ApplicationIcon_GetSummaryViewByApplications(request);
		}

		/// <summary>
		/// This overload takes the same inputs as ApplicationIcon_GetByApplications but invokes a
		/// different contract operation. It returns summary views instead of full icon infos.
		/// </summary>
		public ApplicationIconSummaryView[]
				ApplicationIcon_GetSummaryViewByApplications(
				ManagedObjectReference _this, int height, int width, 
				ApplicationId[] ids)
		{
			ApplicationIcon_GetSummaryViewByApplicationsRequest inValue = new ApplicationIcon_GetSummaryViewByApplicationsRequest();
			inValue._this = _this;
			inValue.height = height;
			inValue.width = width;
			inValue.ids = ids;
			ApplicationIcon_GetSummaryViewByApplicationsResponse retVal = ((viewApiPortType)this).ApplicationIcon_GetSummaryViewByApplications(inValue);
			return retVal.returnval;
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// The spec is sent directly, and the new icon's id is returned as the service produced it.
		/// </summary>
		public ApplicationIconId ApplicationIcon_CreateAndAssociate(
				ManagedObjectReference _this, ApplicationIconSpec spec)
		{
			return base.Channel.ApplicationIcon_CreateAndAssociate(_this, spec);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		ApplicationIcon_UpdateAssociationsResponse viewApiPortType.
				ApplicationIcon_UpdateAssociations(
				ApplicationIcon_UpdateAssociationsRequest request)
		{
			return base.Channel.ApplicationIcon_UpdateAssociations(request);
		}

		/// <summary>
		/// The icon id and the applications array are packed into one request. RemoveAssociations
		/// below has exactly the same shape, so the only difference between them is which contract
		/// operation is invoked.
		/// </summary>
		public void ApplicationIcon_UpdateAssociations(
				ManagedObjectReference _this, ApplicationIconId id, 
				ApplicationId[] applications)
		{
			ApplicationIcon_UpdateAssociationsRequest inValue = new ApplicationIcon_UpdateAssociationsRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.applications = applications;
			ApplicationIcon_UpdateAssociationsResponse retVal = ((viewApiPortType)this).ApplicationIcon_UpdateAssociations(inValue);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		ApplicationIcon_RemoveAssociationsResponse viewApiPortType.
				ApplicationIcon_RemoveAssociations(
				ApplicationIcon_RemoveAssociationsRequest request)
		{
			return base.Channel.ApplicationIcon_RemoveAssociations(request);
		}

		/// <summary>
		/// This mirrors UpdateAssociations but calls the remove operation. The applications array
		/// is forwarded as it is, including when it is empty or null.
		/// </summary>
		public void ApplicationIcon_RemoveAssociations(
				ManagedObjectReference _this, ApplicationIconId id, 
				ApplicationId[] applications)
		{
			ApplicationIcon_RemoveAssociationsRequest inValue = new ApplicationIcon_RemoveAssociationsRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.applications = applications;
			ApplicationIcon_RemoveAssociationsResponse retVal = ((viewApiPortType)this).ApplicationIcon_RemoveAssociations(inValue);
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// Desktop creation forwards the DesktopSpec unchanged. The DesktopId it returns is the key
		/// used by the Desktop methods that follow.
		/// </summary>
		public DesktopId Desktop_Create(ManagedObjectReference _this, 
				DesktopSpec spec)
		{
			return base.Channel.Desktop_Create(_this, spec);
		}

		public DesktopSummaryView Desktop_GetSummaryView(ManagedObjectReference _this, 
						DesktopId id)
		{
			return base.Channel.Desktop_GetSummaryView(_this, id);
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_GetSummaryViewsResponse viewApiPortType.
				Desktop_GetSummaryViews(Desktop_GetSummaryViewsRequest request)
		{
			return base.Channel.Desktop_GetSummaryViews(request);
		}

		/// <summary>
		/// This is the batch form of Desktop_GetSummaryView: one request carries every id, and the
		/// response's returnval array is returned.
		/// </summary>
		public DesktopSummaryView[] Desktop_GetSummaryViews(
				ManagedObjectReference _this, DesktopId[] ids)
		{
			Desktop_GetSummaryViewsRequest inValue = new Desktop_GetSummaryViewsRequest();
			inValue._this = _this;
			inValue.ids = ids;
			Desktop_GetSummaryViewsResponse retVal = ((viewApiPortType)this).Desktop_GetSummaryViews(inValue);
			return retVal.returnval;
		}
		#region Service Operations
		/// <summary>
		/// The detail view and the plain info are separate contract operations, and both are direct
		/// calls keyed by the same DesktopId.
		/// </summary>
		public DesktopDetailView Desktop_GetDetailView(ManagedObjectReference _this, 
				DesktopId id)
		{
			return base.Channel.Desktop_GetDetailView(_this, id);
		}

		public DesktopInfo Desktop_Get(ManagedObjectReference _this, DesktopId id)
		{
			return base.Channel.Desktop_Get(_this, id);
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_UpdateResponse viewApiPortType.
				Desktop_Update(Desktop_UpdateRequest request)
		{
			return base.Channel.Desktop_Update(request);
		}

		/// <summary>
		/// The desktop id and updates array go into one request. The method returns nothing, so a
		/// failed update is only visible as an exception from the channel.
		/// </summary>
		public void Desktop_Update(ManagedObjectReference _this, DesktopId id, 
				MapEntry[] updates)
		{
			Desktop_UpdateRequest inValue = new Desktop_UpdateRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.updates = updates;
			Desktop_UpdateResponse retVal = ((viewApiPortType)this).Desktop_Update(inValue);
		}
		#region Service Operations
		/// <summary>
		/// Delete carries a DesktopDeleteSpec next to the id. The spec is forwarded without
		/// inspection.
		/// </summary>
		public void Desktop_Delete(ManagedObjectReference _this, DesktopId id, 
				DesktopDeleteSpec spec)
		{
			base.Channel.Desktop_Delete(_this, id, spec);
		}

		/// <summary>
		/// This adds one machine directly. Adding several goes through the wrapped batch method
		/// below.
		/// </summary>
		public void Desktop_AddMachineToManualDesktop(ManagedObjectReference _this, 
				DesktopId id, MachineId machine)
		{
			base.Channel.Desktop_AddMachineToManualDesktop(_this, id, machine);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_AddMachinesToManualDesktopResponse viewApiPortType.
				Desktop_AddMachinesToManualDesktop(
				Desktop_AddMachinesToManualDesktopRequest request)
		{
			return base.Channel.Desktop_AddMachinesToManualDesktop(request);
		}

		/// <summary>
		/// Every machine id in the array goes in a single request instead of one channel call per
		/// machine.
		/// </summary>
		public void Desktop_AddMachinesToManualDesktop(
				ManagedObjectReference _this, DesktopId id, 
				MachineId[] machines)
		{
			Desktop_AddMachinesToManualDesktopRequest inValue = new Desktop_AddMachinesToManualDesktopRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.machines = machines;
			Desktop_AddMachinesToManualDesktopResponse retVal = ((viewApiPortType)this).Desktop_AddMachinesToManualDesktop(inValue);
		}

		/// <summary>
		/// This removes a single machine with a direct call, and is the counterpart of
		/// Desktop_AddMachineToManualDesktop.
		/// </summary>
		public void Desktop_RemoveMachineFromManualDesktop(
				ManagedObjectReference _this, DesktopId id, MachineId machine)
		{
			base.Channel.Desktop_RemoveMachineFromManualDesktop(_this, id, machine);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_RemoveMachinesFromManualDesktopResponse viewApiPortType.
				Desktop_RemoveMachinesFromManualDesktop(
				Desktop_RemoveMachinesFromManualDesktopRequest request)
		{
			return base.Channel.Desktop_RemoveMachinesFromManualDesktop(request);
		}

		/// <summary>
		/// This is the batch removal; the machines array is passed by reference inside the request
		/// and is not copied.
		/// </summary>
		public void Desktop_RemoveMachinesFromManualDesktop(
				ManagedObjectReference _this, DesktopId id, 
				MachineId[] machines)
		{
			Desktop_RemoveMachinesFromManualDesktopRequest inValue = new Desktop_RemoveMachinesFromManualDesktopRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.machines = machines;
			Desktop_RemoveMachinesFromManualDesktopResponse retVal = ((viewApiPortType)this).Desktop_RemoveMachinesFromManualDesktop(inValue);
		}

		/// <summary>
		/// The machine is identified by a DesktopSpecifiedName instead of a MachineId. It is still
		/// a direct channel call.
		/// </summary>
		public void Desktop_AddMachineToSpecifiedNamingDesktop(
				ManagedObjectReference _this, DesktopId id, 
				DesktopSpecifiedName specifiedName)
		{
			base.Channel.Desktop_AddMachineToSpecifiedNamingDesktop(_this, id, specifiedName);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_AddMachinesToSpecifiedNamingDesktopResponse viewApiPortType.
				Desktop_AddMachinesToSpecifiedNamingDesktop(
				Desktop_AddMachinesToSpecifiedNamingDesktopRequest request)
		{
			return base.Channel.Desktop_AddMachinesToSpecifiedNamingDesktop(request);
		}

		/// <summary>
		/// This is the batch form for specified names. The request is sent through the interface
		/// cast, and the call completes once the channel returns.
		/// </summary>
		public void Desktop_AddMachinesToSpecifiedNamingDesktop(
				ManagedObjectReference _this, DesktopId id, 
				DesktopSpecifiedName[] specifiedNames)
		{
			Desktop_AddMachinesToSpecifiedNamingDesktopRequest inValue = new Desktop_AddMachinesToSpecifiedNamingDesktopRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.specifiedNames = specifiedNames;
			((viewApiPortType)this).Desktop_AddMachinesToSpecifiedNamingDesktop(inValue);
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// Refresh, Rebalance, Recompose and the push-image scheduling calls all forward a
		/// DesktopId plus an operation-specific spec object. The proxy never inspects the spec.
		/// </summary>
		public void Desktop_Refresh(ManagedObjectReference _this, DesktopId id, 
				DesktopRefreshSpec spec)
		{
			base.Channel.Desktop_Refresh(_this, id, spec);
		}

		public void Desktop_Rebalance(ManagedObjectReference _this, DesktopId id, 
				DesktopRebalanceSpec spec)
		{
			base.Channel.Desktop_Rebalance(_this, id, spec);
		}

		public void Desktop_Recompose(ManagedObjectReference _this, DesktopId id, 
				DesktopRecomposeSpec spec)
		{
			base.Channel.Desktop_Recompose(_this, id, spec);
		}

		public void Desktop_SchedulePushImage(ManagedObjectReference _this, 
				DesktopId id, DesktopPushImageSpec spec)
		{
			base.Channel.Desktop_SchedulePushImage(_this, id, spec);
		}

		/// <summary>
		/// This takes its own DesktopImageManagementPushImageSpec type and calls a separate
		/// contract operation from Desktop_SchedulePushImage.
		/// </summary>
		public void Desktop_ImageManagementSchedulePushImage(
				ManagedObjectReference _this, DesktopId id, 
				DesktopImageManagementPushImageSpec spec)
		{
			base.Channel.Desktop_ImageManagementSchedulePushImage(_this, id, spec);
		}

		/// <summary>
		/// Cancellation needs only the desktop id, and no spec is sent.
		/// </summary>
		public void Desktop_CancelScheduledPushImage(ManagedObjectReference _this, 
				DesktopId id)
		{
			base.Channel.Desktop_CancelScheduledPushImage(_this, id);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_ValidateVmNamesInfoResponse viewApiPortType.
				Desktop_ValidateVmNamesInfo(
				Desktop_ValidateVmNamesInfoRequest request)
		{
			return base.Channel.Desktop_ValidateVmNamesInfo(request);
		}

		/// <summary>
		/// The definition object is placed in the request unchanged, and the per-machine data array
		/// is returned from the response's returnval.
		/// </summary>
		public DesktopManualVirtualMachineData[] Desktop_ValidateVmNamesInfo(
				ManagedObjectReference _this, 
				DesktopManualVirtualMachineDefinition 
						manualVirtualMachineDefinition)
		{
			Desktop_ValidateVmNamesInfoRequest inValue = new Desktop_ValidateVmNamesInfoRequest();
			inValue._this = _this;
			inValue.manualVirtualMachineDefinition = manualVirtualMachineDefinition;
			Desktop_ValidateVmNamesInfoResponse retVal = ((viewApiPortType)this).Desktop_ValidateVmNamesInfo(inValue);
			return retVal.returnval;
		}

		/// <summary>
		/// The naming pattern string is passed unchanged, and no trimming or empty check is done
		/// here.
		/// </summary>
		public DesktopInfo Desktop_GetByNamingPattern(ManagedObjectReference _this, 
				string namingPattern)
		{
			return base.Channel.Desktop_GetByNamingPattern(_this, namingPattern);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_ListGECompatibleDesktopsResponse viewApiPortType.
				Desktop_ListGECompatibleDesktops(
				Desktop_ListGECompatibleDesktopsRequest request)
		{
			return base.Channel.Desktop_ListGECompatibleDesktops(request);
		}

		/// <summary>
		/// The global entitlement id is the only filter sent. The matching summary views are the
		/// response's returnval.
		/// </summary>
		public DesktopSummaryView[] Desktop_ListGECompatibleDesktops(
				ManagedObjectReference _this, 
				GlobalEntitlementId globalEntitlement)
		{
			Desktop_ListGECompatibleDesktopsRequest inValue = new Desktop_ListGECompatibleDesktopsRequest();
			inValue._this = _this;
			inValue.globalEntitlement = globalEntitlement;
			Desktop_ListGECompatibleDesktopsResponse retVal = ((viewApiPortType)this).Desktop_ListGECompatibleDesktops(inValue);
			return retVal.returnval;
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_DiscoverInstalledApplicationsResponse viewApiPortType.
				Desktop_DiscoverInstalledApplications(
				Desktop_DiscoverInstalledApplicationsRequest request)
		{
			return base.Channel.Desktop_DiscoverInstalledApplications(request);
		}

		/// <summary>
		/// Discovery is keyed by a DesktopId alone, and the discovered application data is the
		/// response's returnval.
		/// </summary>
		public ApplicationDiscoveryData[] Desktop_DiscoverInstalledApplications(
				ManagedObjectReference _this, DesktopId id)
		{
			Desktop_DiscoverInstalledApplicationsRequest inValue = new Desktop_DiscoverInstalledApplicationsRequest();
			inValue._this = _this;
			inValue.id = id;
			Desktop_DiscoverInstalledApplicationsResponse retVal = ((viewApiPortType)this).Desktop_DiscoverInstalledApplications(inValue);
			return retVal.returnval;
		}
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Desktop_ValidateInstalledApplicationsResponse viewApiPortType.
				Desktop_ValidateInstalledApplications(
				Desktop_ValidateInstalledApplicationsRequest request)
		{
			return base.Channel.Desktop_ValidateInstalledApplications(request);
		}

		/// <summary>
		/// The applicationExePaths strings are sent exactly as given, with no path normalization.
		/// The returned array is whatever the service reports for that desktop.
		/// </summary>
		public DesktopMissingApplicationInstallationData[] 
				Desktop_ValidateInstalledApplications(
				ManagedObjectReference _this, DesktopId id, 
				string[] applicationExePaths)
		{
			Desktop_ValidateInstalledApplicationsRequest inValue = new Desktop_ValidateInstalledApplicationsRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.applicationExePaths = applicationExePaths;
			Desktop_ValidateInstalledApplicationsResponse retVal = ((viewApiPortType)this).Desktop_ValidateInstalledApplications(inValue);
			return retVal.returnval;
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// Farm creation forwards the FarmSpec and returns the FarmId that keys the Farm methods
		/// below.
		/// </summary>
		public FarmId Farm_Create(ManagedObjectReference _this, FarmSpec spec)
		{
			return base.Channel.Farm_Create(_this, spec);
		}

		public FarmInfo Farm_Get(ManagedObjectReference _this, FarmId id)
		{
			return base.Channel.Farm_Get(_this, id);
		}

		public FarmSummaryView Farm_GetSummaryView(ManagedObjectReference _this, 
						FarmId id)
		{
			return base.Channel.Farm_GetSummaryView(_this, id);
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Farm_UpdateResponse viewApiPortType.
				Farm_Update(Farm_UpdateRequest request)
		{
			return base.Channel.Farm_Update(request);
		}

		/// <summary>
		/// This follows the same update pattern as the Desktop and Application updates: the id and
		/// updates array are wrapped and sent, and nothing is returned.
		/// </summary>
		public void Farm_Update(ManagedObjectReference _this, FarmId id, 
				MapEntry[] updates)
		{
			Farm_UpdateRequest inValue = new Farm_UpdateRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.updates = updates;
			((viewApiPortType)this).Farm_Update(inValue);
		}
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Farm_AddRDSServersResponse viewApiPortType.
				Farm_AddRDSServers(Farm_AddRDSServersRequest request)
		{
			return base.Channel.Farm_AddRDSServers(request);
		}

		/// <summary>
		/// The RDS server ids are added in one batch request for the given farm.
		/// </summary>
		public void Farm_AddRDSServers(ManagedObjectReference _this, FarmId id, 
				RDSServerId[] rdsServers)
		{
			Farm_AddRDSServersRequest inValue = new Farm_AddRDSServersRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.rdsServers = rdsServers;
			Farm_AddRDSServersResponse retVal = ((viewApiPortType)this).Farm_AddRDSServers(inValue);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Farm_RemoveRDSServersResponse viewApiPortType.
				Farm_RemoveRDSServers(Farm_RemoveRDSServersRequest request)
		{
			return base.Channel.Farm_RemoveRDSServers(request);
		}

		/// <summary>
		/// This has the same shape as Farm_AddRDSServers but invokes the remove operation instead.
		/// </summary>
		public void Farm_RemoveRDSServers(ManagedObjectReference _this, FarmId id, 
				RDSServerId[] rdsServers)
		{
			Farm_RemoveRDSServersRequest inValue = new Farm_RemoveRDSServersRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.rdsServers = rdsServers;
			Farm_RemoveRDSServersResponse retVal = ((viewApiPortType)this).Farm_RemoveRDSServers(inValue);
		}

		/// <summary>
		/// This is a direct delete by farm id. Unlike Desktop_Delete, it takes no spec.
		/// </summary>
		public void Farm_Delete(ManagedObjectReference _this, FarmId id)
		{
			base.Channel.Farm_Delete(_this, id);
		}
		#endregion
		#region Service Operations
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Farm_DiscoverInstalledApplicationsResponse viewApiPortType.
				Farm_DiscoverInstalledApplications(
				Farm_DiscoverInstalledApplicationsRequest request)
		{
			return base.Channel.Farm_DiscoverInstalledApplications(request);
		}

		/// <summary>
		/// Discovery for a farm works like the desktop version, keyed by FarmId instead of
		/// DesktopId.
		/// </summary>
		public ApplicationDiscoveryData[] Farm_DiscoverInstalledApplications(
				ManagedObjectReference _this, FarmId id)
		{
			Farm_DiscoverInstalledApplicationsRequest inValue = new Farm_DiscoverInstalledApplicationsRequest();
			inValue._this = _this;
			inValue.id = id;
			Farm_DiscoverInstalledApplicationsResponse retVal = ((viewApiPortType)this).Farm_DiscoverInstalledApplications(inValue);
			return retVal.returnval;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Farm_ValidateInstalledApplicationsResponse viewApiPortType.
				Farm_ValidateInstalledApplications(
				Farm_ValidateInstalledApplicationsRequest request)
		{
			return base.Channel.Farm_ValidateInstalledApplications(request);
		}

		/// <summary>
		/// The exe paths are forwarded as given for the farm. The missing-installation data
		/// returned is the response's returnval.
		/// </summary>
		public FarmMissingApplicationInstallationData[] 
				Farm_ValidateInstalledApplications(
				ManagedObjectReference _this, FarmId id, 
				string[] applicationExePaths)
		{
			Farm_ValidateInstalledApplicationsRequest inValue = new Farm_ValidateInstalledApplicationsRequest();
			inValue._this = _this;
			inValue.id = id;
			inValue.applicationExePaths = applicationExePaths;
			Farm_ValidateInstalledApplicationsResponse retVal = ((viewApiPortType)this).Farm_ValidateInstalledApplications(inValue);
			return retVal.returnval;
		}
		#endregion
		#region Service Operations
		/// <summary>
		/// Recompose and the maintenance calls forward a FarmId plus a spec, and the proxy never
		/// inspects the spec.
		/// </summary>
		public void Farm_Recompose(ManagedObjectReference _this, FarmId id, 
				FarmRecomposeSpec spec)
		{
			base.Channel.Farm_Recompose(_this, id, spec);
		}

		public void Farm_ScheduleMaintenance(ManagedObjectReference _this, FarmId id, 
				FarmMaintenanceSpec spec)
		{
			base.Channel.Farm_ScheduleMaintenance(_this, id, spec);
		}

		/// <summary>
		/// This uses the same FarmMaintenanceSpec type as Farm_ScheduleMaintenance but calls a
		/// distinct contract operation. Which behaviour runs is chosen by the method called, not by
		/// the spec.
		/// </summary>
		public void Farm_ImageManagementScheduleMaintenance(
				ManagedObjectReference _this, FarmId id, 
				FarmMaintenanceSpec spec)
		{
			base.Channel.Farm_ImageManagementScheduleMaintenance(_this, id, spec);
		}

		/// <summary>
		/// The maintenanceMode string is forwarded unchanged; this method does not check which
		/// values are allowed.
		/// </summary>
		public void Farm_CancelScheduleMaintenance(ManagedObjectReference _this, 
				FarmId id, string maintenanceMode)
		{
			base.Channel.Farm_CancelScheduleMaintenance(_this, id, maintenanceMode);
		}

		public FarmInfo Farm_GetByNamingPattern(ManagedObjectReference _this, 
				string namingPattern)
		{
			return base.Channel.Farm_GetByNamingPattern(_this, namingPattern);
		}

		/// <summary>
		/// A single machine lookup by id is sent directly to the channel.
		/// </summary>
		public MachineInfo Machine_Get(ManagedObjectReference _this, MachineId id)
		{
			return base.Channel.Machine_Get(_this, id);
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Machine_GetInfosResponse viewApiPortType.
				Machine_GetInfos(Machine_GetInfosRequest request)
		{
			return base.Channel.Machine_GetInfos(request);
		}

		/// <summary>
		/// This is the batch form of Machine_Get: all ids travel in one request, and the infos come
		/// back as the response's returnval.
		/// </summary>
		public MachineInfo[] Machine_GetInfos(ManagedObjectReference _this, 
				MachineId[] ids)
		{
			Machine_GetInfosRequest inValue = new Machine_GetInfosRequest();
			inValue._this = _this;
			inValue.ids = ids;
			Machine_GetInfosResponse retVal = ((viewApiPortType)this).Machine_GetInfos(inValue);
			return retVal.returnval;
		}
		#region Service Operations
		/// <summary>
		/// A single machine summary view is fetched directly. The batch form below uses a request
		/// wrapper.
		/// </summary>
		public MachineSummaryView Machine_GetSummaryView(ManagedObjectReference _this, 
						MachineId id)
		{
			return base.Channel.Machine_GetSummaryView(_this, id);
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		Machine_GetSummaryViewsResponse viewApiPortType.
				Machine_GetSummaryViews(Machine_GetSummaryViewsRequest request)
		{
			return base.Channel.Machine_GetSummaryViews(request);
		}

		/// <summary>
		/// For example, two MachineIds produce one request whose ids field is that two-element
		/// array. The returned array is the response's returnval, and nothing here checks its
		/// length.
		/// </summary>
		public MachineSummaryView[] Machine_GetSummaryViews(
				ManagedObjectReference _this, MachineId[] ids)
		{
			Machine_GetSummaryViewsRequest inValue = new Machine_GetSummaryViewsRequest();
			inValue._this = _this;
			inValue.ids = ids;
			Machine_GetSummaryViewsResponse retVal = ((viewApiPortType)this).Machine_GetSummaryViews(inValue);
			return retVal.returnval;
		}
	#endregion
	}
}
