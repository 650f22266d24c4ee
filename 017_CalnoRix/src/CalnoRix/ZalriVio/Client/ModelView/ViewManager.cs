/*
 * Creates, tracks and tears down the view models behind data tables, and finds drill-up jumps from
 * one record to a related one. The constructor first fills a table of relation query builders.
 * Each builder pairs a key field on a source table with a matching field on a target table, and
 * the constructor then derives a source-to-targets table map from them. CreateView maps the
 * descriptor's table to a resource, picks an identity, relation, property-index or plain records
 * query, wraps it in a context and registers the resulting view model under its key; DestroyView
 * reverses that. The drill-up lookups scan record sets from the records database and report
 * through the shared DrillUpProperties whether a jump was found.
 */
using FolderTreeSync;
using CalnoRix.Configuration.Models;
using CalnoRix.ZalriVio.Client.DAL.Data;
using CalnoRix.ZalriVio.Client.DAL.Data.Applications;
using CalnoRix.ZalriVio.Client.DAL.Data.AVD;
using CalnoRix.ZalriVio.Client.DAL.Data.AzureRootStructures;
using CalnoRix.ZalriVio.Client.DAL.Data.Computers;
using CalnoRix.ZalriVio.Client.DAL.Data.Containers;
using CalnoRix.ZalriVio.Client.DAL.Data.HDX;
using CalnoRix.ZalriVio.Client.DAL.Data.Hosts;
using CalnoRix.ZalriVio.Client.DAL.Data.LoadBalancers;
using CalnoRix.ZalriVio.Client.DAL.Data.Machines;
using CalnoRix.ZalriVio.Client.DAL.Data.Processes;
using CalnoRix.ZalriVio.Client.DAL.Data.Sessions;
using CalnoRix.ZalriVio.Client.DAL.Data.Storage;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.ModelView {
  /// <summary>
  /// Holds one registry of live view models keyed by Guid, shared across threads through _locker.
  /// The relation builders and relation map are filled in the constructor and change again only if
  /// BuildRelations is called later.
  /// </summary>
  public class ViewManager : IViewManager {
    /// <summary>
    /// Guards every read and write of _views; the relation dictionaries are not locked.
    /// </summary>
    private readonly object _locker = new object();
    /// <summary>
    /// Registered view models keyed by ViewModel.Key; a second view with a key already present is
    /// ignored, so the first registration wins.
    /// </summary>
    private readonly Dictionary<Guid, ViewModel> _views = new Dictionary<Guid, ViewModel>();
    private readonly IViewScope _viewScope;
    private readonly IRecordsDB _recordDB;
    private readonly IServiceProvider _serviceProvider;
    private readonly ISchemaProvider _schemaProvider;

    /// <summary>
    /// Maps a source table name to the target table names reachable through relation builders, as
    /// computed by BuildReferncieRelations; GetRelations hands out this same instance.
    /// </summary>
    private Dictionary<string, List<string>> _relations;

    /// <summary>
    /// Relation builders keyed by each builder's entityName; CreateResourceDescriptor looks them up
    /// by the view descriptor's RelationName.
    /// </summary>
    private readonly Dictionary<string, IQueryBuilder> _relationBuilders = new Dictionary<string, IQueryBuilder>();

    #region Properties
    /// <summary>
    /// Shared drill-up state: the drill-up lookups read ToView to pick a target and write
    /// ShouldApplyDrillUp and IsDrillUpMode. It must be assigned before those lookups run, because
    /// their fallback paths dereference it outside any try block.
    /// </summary>
    private DrillUpProperties _drillUpProperties;

    public DrillUpProperties DrillUpProperties {
      get { return _drillUpProperties; }
      set { this._drillUpProperties = value; }
    }
    #endregion

    /// <summary>
    /// BuildRelations runs first; it only touches the field-initialised _relationBuilders and the
    /// static schema, so it does not depend on the injected services assigned after it.
    /// </summary>
    public ViewManager(IRecordsDB recordsDB, IServiceProvider serviceProvider) {
      BuildRelations();

      this._recordDB = recordsDB;
      this._serviceProvider = serviceProvider;

      // Resolved with an as cast, so a records database that does not supply an ISchemaProvider
      // leaves SchemaProvider null rather than throwing.
      this._schemaProvider = recordsDB.GetService(typeof(ISchemaProvider)) as ISchemaProvider;
      // The scope receives this manager itself, plus services pulled through GetService, any of
      // which is null when the provider lacks it.
      this._viewScope = new ViewScope(this.GetService<IRepositoryTree>(),
                                      this._recordDB,
                                      this,
                                      this.GetService<IAggregationMetricsManager>(),
                                      this.GetService<ILocationChangesDispatcher>());
    }
    

    /// <summary>
    /// Catch blocks across the class log here and then return null or the input record, or simply
    /// return, instead of rethrowing.
    /// </summary>
    static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Yields null, not an exception, when the provider has no such service or returns an object of
    /// another type.
    /// </summary>
    private TService GetService<TService>() where TService : class {
      return this._serviceProvider.GetService(typeof(TService)) as TService;
    }


    #region Internal Methods

    /// <summary>
    /// Registers one ObservableQueryBuilder per relation: SetField takes the key column on the
    /// source table and SetFields the matching column on the related table. For example, Host2Vm
    /// pairs a host's ObjectGuid with the HostKey column of Computers. Assigning through the
    /// indexer overwrites any builder already stored under the same entityName, so a second call
    /// rebuilds in place. It finishes by recomputing _relations and returns the live builder
    /// dictionary, not a copy.
    /// </summary>
    public Dictionary<string, IQueryBuilder> BuildRelations() {
      var schema = ZalriVioSchemaFactory.Schema;

      ObservableQueryBuilder builder = null;
      // Most machine child relations join the Computers objectId to a parentId column on the child
      // table; Machine2vDisk instead joins VMUUID to the disk's VMConfigurationUUID.
      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Machine2CitrixLicensing);
      builder.SetField(schema.GetField(nameof(Computers), "objectId"));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("Citrix Licenses", "parentId") });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Machine2Process);
      builder.SetField(schema.GetField(nameof(Computers), "objectId"));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(Processes), nameof(ProcessesSchema.parentId)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Machine2Session);
      builder.SetField(schema.GetField(nameof(Computers), "objectId"));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(Sessions), "parentId") });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Machine2vDisk);
      builder.SetField(schema.GetField(nameof(Computers), nameof(ComputersSchema.VMUUID)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(vDisks), nameof(vDisksSchema.VMConfigurationUUID)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Machine2LogicalDisk);
      builder.SetField(schema.GetField(nameof(Computers), "objectId"));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("LogicalDisks", "parentId") });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Machine2FsLogixDisk);
      builder.SetField(schema.GetField(nameof(Computers), "objectId"));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(FsLogixDisks), "parentId") });
      this._relationBuilders[builder.entityName] = builder;


      // A VM reaches its disks through VMGuid against its ObjectGuid, a different key from the
      // UUID pair used for Computers above.
      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.VM2VDisk);
      builder.SetField(schema.GetField(nameof(VMs), nameof(VMsSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(vDisks), nameof(vDisksSchema.VMGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.DataStore2vDisk);
      builder.SetField(schema.GetField(nameof(Datastores), nameof(Datastores.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("vDisks", "DatastoreGuid") });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.DataStore2DSHA);
      builder.SetField(schema.GetField(nameof(Datastores), nameof(DatastoresSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("Datastores on Hosts", nameof(DatastoresOnHostsSchema.DatastoreGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      // DSHA2vDisk keys on the DatastoreGuid of Datastores on Hosts rather than an ObjectGuid, so
      // it matches disks by datastore.
      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.DSHA2vDisk);
      builder.SetField(schema.GetField("Datastores on Hosts", nameof(DatastoresOnHostsSchema.DatastoreGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(vDisks), nameof(vDisksSchema.DatastoreGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.VDA2Session);
      builder.SetField(schema.GetField(nameof(XD_VDA), nameof(XD_VDASchema.VDAID)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(Sessions), nameof(SessionsSchema.xdMachineId)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Host2Vm);
      builder.SetField(schema.GetField(nameof(Hosts), nameof(HostsSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(Computers), nameof(ComputersSchema.HostKey)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Host2DSHA);
      builder.SetField(schema.GetField(nameof(Hosts), nameof(HostsSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("Datastores on Hosts", nameof(DatastoresOnHostsSchema.HostGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Host2GPU);
      builder.SetField(schema.GetField(nameof(Hosts), nameof(HostsSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("GPUs", "HostGuid") });
      this._relationBuilders[builder.entityName] = builder;


      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Account2Process);
      builder.SetField(schema.GetField(nameof(Accounts), nameof(AccountsSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(Processes), nameof(ProcessesSchema.AccountGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      // Account2Session joins the Account column to sUserAccount, unlike Account2Process, which
      // joins ObjectGuid to AccountGuid.
      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Account2Session);
      builder.SetField(schema.GetField(nameof(Accounts), "Account"));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("Sessions", "sUserAccount") });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Executable2Process);
      builder.SetField(schema.GetField(nameof(ProcessGroups), nameof(ProcessGroupsSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(Processes), nameof(ProcessesSchema.ExeutableGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      // The NetScaler entries all key on the same NetScalers ObjectGuid field and differ only in
      // the child table, each child holding it in NetScalerParentGuid, so the relation map
      // collects all of them under one source.
      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.NetScale2LoadBalancer);
      builder.SetField(schema.GetField(nameof(NetScalers), nameof(NetScalerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(LoadBalancers), nameof(NLoadBalancerSchema.NetScalerParentGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.NetScale2LBServiceGroup);
      builder.SetField(schema.GetField(nameof(NetScalers), nameof(NetScalerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(LBServiceGroups), nameof(NLBServiceGroudSchema.NetScalerParentGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.NetScale2LBService);
      builder.SetField(schema.GetField(nameof(NetScalers), nameof(NetScalerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(LBServices), nameof(NLBServicesSchema.NetScalerParentGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.NetScale2HDXSession);
      builder.SetField(schema.GetField(nameof(NetScalers), nameof(NetScalerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(HDXSessions), nameof(NHDXSessionsSchema.NetScalerParentGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.NetScale2Gateway);
      builder.SetField(schema.GetField(nameof(NetScalers), nameof(NetScalerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(Gateways), nameof(NGatewaysSchema.NetScalerParentGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.NetScale2STA);
      builder.SetField(schema.GetField(nameof(NetScalers), nameof(NetScalerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(STAs), nameof(NSTASchema.NetScalerParentGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.NetScale2NIC);
      builder.SetField(schema.GetField(nameof(NetScalers), nameof(NetScalerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(NICs), nameof(NNICSchema.NetScalerParentGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.LoadBalancer2LBServiceGroup);
      builder.SetField(schema.GetField(nameof(LoadBalancers), nameof(NLoadBalancerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(LBServiceGroups), nameof(NLBServiceGroudSchema.LBGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.LoadBalancer2LBService);
      builder.SetField(schema.GetField(nameof(LoadBalancers), nameof(NLoadBalancerSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(LBServices), nameof(NLBServicesSchema.LBGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.LBServiceGroup2LBService);
      builder.SetField(schema.GetField(nameof(LBServiceGroups), nameof(NLBServiceGroudSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(LBServices), nameof(NLBServicesSchema.ServiceGroupGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Gateway2STA);
      builder.SetField(schema.GetField(nameof(Gateways), nameof(NGatewaysSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(STAs), nameof(NSTASchema.GatewayGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.Executable2Session);
      builder.SetField(schema.GetField(nameof(XD_Applications), nameof(XD_ApplicationsSchema.XDPublishedAppGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(XD_Sessions), nameof(XD_SessionsSchema.ApplicationsInUseGuids)) });
      this._relationBuilders[builder.entityName] = builder;

      // vSAN2DSHA keys on the hVirtualParent column of HFolders rather than an ObjectGuid.
      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.vSAN2DSHA);
      builder.SetField(schema.GetField(nameof(HFolders), nameof(HFolderSchema.hVirtualParent)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("Datastores on Hosts", nameof(DatastoresOnHostsSchema.vSANClusterGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.azComp2vDisk);
      builder.SetField(schema.GetField("AzureComputer", nameof(AzureComputersSchema.AzureID)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(vDisks), nameof(vDisksSchema.AzureManagedMachine)) });
      this._relationBuilders[builder.entityName] = builder;

      // The AVD workspace entries all key on the workspace ObjectGuid. The remote-app entries for
      // workspaces and application groups both target ProcessGroups, each through its own Guid
      // column.
      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.AvdWorkspaceToHostPool);
      builder.SetField(schema.GetField(nameof(AvdWorkspaces), nameof(AVD_WorkspaceParentSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(AvdHostPools), nameof(AVD_HostPoolWorkskapceSchema.AvdWorkspaceGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.AvdWorkspaceToAppGroup);
      builder.SetField(schema.GetField(nameof(AvdWorkspaces), nameof(AVD_WorkspaceParentSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(AvdApplicationGroups), nameof(AVD_ApplicationGroupWorkspaceSchema.AvdWorkspaceGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.AvdWorkspaceToUserSession);
      builder.SetField(schema.GetField(nameof(AvdWorkspaces), nameof(AVD_WorkspaceParentSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(AvdUserSessions), nameof(AVD_UserSessionWorkspaceSchema.AvdWorkspaceGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.AvdWorkspaceToRemoteApp);
      builder.SetField(schema.GetField(nameof(AvdWorkspaces), nameof(AVD_WorkspaceParentSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(ProcessGroups), nameof(ProcessGroupsSchema.AvdWorkspaceGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.AvdHostPoolToMachine);
      builder.SetField(schema.GetField(nameof(AvdHostPools), nameof(AVD_ParentSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField("AzureComputer", nameof(AzureComputersSchema.AvdHostPoolGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.AvdHostPoolToSession);
      builder.SetField(schema.GetField(nameof(AvdHostPools), nameof(AVD_ParentSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(AvdUserSessions), nameof(AVD_UserSessionHostPoolSchema.AvdHostPoolGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      builder = new ObservableQueryBuilder(ViewModelConsts.ViewModelRelationName.AvdAppGroupToRemoteApp);
      builder.SetField(schema.GetField(nameof(AvdApplicationGroups), nameof(AVD_ApplicationGroupWorkspaceSchema.ObjectGuid)));
      builder.SetFields(new ZalriVioFieldDescriptor[] { schema.GetField(nameof(ProcessGroups), nameof(ProcessGroupsSchema.AvdApplicationGroupGuid)) });
      this._relationBuilders[builder.entityName] = builder;

      // Must come after every builder above is stored, because the map is derived from the
      // dictionary's current contents.
      this._relations = BuildReferncieRelations();
      return this._relationBuilders;
    }

    /// <summary>
    /// Fills in ResourceName and IsAssoication on the caller's descriptor before building the
    /// model, so the descriptor is changed in place. Any failure is logged and turns into null,
    /// which CreateView turns into its own logged failure.
    /// </summary>
    private ViewContext CreateViewContext(ViewDescriptor viewDescriptor) {
      try {
        //Preprocess for views
        viewDescriptor.ResourceName = GetResourceNameFromTable(viewDescriptor.TableName);
        viewDescriptor.IsAssoication = IsAssociationView(viewDescriptor.TableName);


        // Observable stays null here; the model gets the shared scope and the query chosen by
        // CreateResourceDescriptor.
        return new ViewContext() { Model = new Model(this._viewScope,
                                                     viewDescriptor,
                                                     this.CreateResourceDescriptor(viewDescriptor)),
                                   Observable = null,
                                   Descriptor = viewDescriptor,
                                   DB = this._recordDB,
                                   ServiceProvider = this._serviceProvider,
                                   ViewManager = this };
      } catch(Exception ex) {
        logger.Error("Error occurred during create view context.", ex);
        return null;
      }
    }

    /// <summary>
    /// Chooses the query in priority order. An identity view asks for a single record by its Guid,
    /// and a relation view with a registered RelationName delegates to that builder. Anything else
    /// falls through to the resource-name checks below, so a relation view whose name is empty or
    /// unregistered becomes an ordinary resource query rather than failing.
    /// </summary>
    private ResourceDescriptor CreateResourceDescriptor(ViewDescriptor viewDescriptor) {
      if (viewDescriptor.IsIdnetity) { //ID
        return new ResourceDescriptor(viewDescriptor.ResourceName, viewDescriptor.RecordId.RecordGuid.ToString(), RecordsDBQueryType.Records);
      } else if (viewDescriptor.IsRelation) {
        if (string.IsNullOrEmpty(viewDescriptor.RelationName) == false) {
          IQueryBuilder builder = null;
          if (this._relationBuilders.TryGetValue(viewDescriptor.RelationName, out builder)) {
            return builder.CreateResourceDescriptor(this._recordDB, viewDescriptor);
          }
        }
      }

      // Computer views read from the property index on ExcludeFromView, passing false as the
      // second constructor argument, instead of listing all records; this also applies when the
      // table was VMs, since both map to ComputerView.
      if (viewDescriptor.ResourceName == "ComputerView") {
        return new ResourceDescriptor(viewDescriptor.ResourceName, false, RecordsDBQueryType.PropertyIndex) { IndexProperty = "ExcludeFromView" };
      }

      // Default: every record of the resource. For example, TableName Processes yields a Records
      // query on Processes, because that name is not remapped.
      return new ResourceDescriptor(viewDescriptor.ResourceName, RecordsDBQueryType.Records);
    }

    /// <summary>
    /// Does nothing for a null view or one without a context, and keeps the existing view when the
    /// key is already present; exceptions are logged, not thrown.
    /// </summary>
    private void AddViewModel(ViewModel view) {
      try {
        if (view == null || view.Context == null) {
          return;
        }

        lock (_locker) {
          if (this._views.ContainsKey(view.Key)) {
            return;
          }

          this._views[view.Key] = view;
        }
      } catch (Exception ex) {
        logger.Error("Error occurred during add view model.", ex);
      }
    }

    /// <summary>
    /// Mirror of AddViewModel: a null view, a view without a context or an unknown key is a no-op.
    /// </summary>
    private void RemoveViewModel(ViewModel view) {
      try {
        if (view == null || view.Context == null) {
          return;
        }

        lock (_locker) {
          if (this._views.ContainsKey(view.Key) == false) {
            return;
          }
          var removed = this._views.Remove(view.Key);
        }
      } catch (Exception ex) {
        logger.Error("Error occurred during remove view model.", ex);
      }
    }

    /// <summary>
    /// Folds several source tables into one shared view resource: VMs reuse ComputerView,
    /// ClusteredHosts reuse HostsView, and XD_Users reuse AccountsView. Any other name, including
    /// null, is returned unchanged.
    /// </summary>
    public string GetResourceNameFromTable(string table) {
      switch (table) {
        case "Computers":
        case "VMs":
          return "ComputerView";
        case "XD_Sessions":
        case "Sessions":
          return "SessionsView";
        case "Hosts":
        case "ClusteredHosts":
          return "HostsView";
        case "XD_Users":
        case "Accounts":
        case "AccountsView":
          return "AccountsView";
      }
      return table;
    }

    /// <summary>
    /// True for each table that GetResourceNameFromTable folds into a shared view and for those
    /// view names themselves; CreateViewContext passes the raw TableName here.
    /// </summary>
    public bool IsAssociationView(string table) {
      switch (table) {
        case "Computers":
        case "VMs":
        case "ComputerView":
          return true;
        case "XD_Sessions":
        case "Sessions":
        case "SessionsView":
          return true;
        case "Hosts":
        case "ClusteredHosts":
        case "HostsView":
          return true;
        case "XD_Users":
        case "Accounts":
        case "AccountsView":
          return true;
      }
      return false;
    }

    #endregion

    public IServiceProvider ServiceProvider {
      get {
        return this._serviceProvider;
      }
    }

    public ISchemaProvider SchemaProvider {
      get { return this._schemaProvider; }
    }

    public IViewScope Scope { get { return this._viewScope; } }

    /// <summary>
    /// Returns null rather than throwing when the context or view model cannot be built; the
    /// instance returned is the same one registered in _views.
    /// </summary>
    public ViewModel CreateView(ViewDescriptor descriptor) {
      try {
        var context = CreateViewContext(descriptor);
        if (context == null) {
          throw new Exception("Failed to create context for view model");
        }

        var view = CreateViewModel(context);
        AddViewModel(view);
        return view;
      } catch (Exception ex) {
        logger.Error("Error occurred during create view.", ex);
        return null;
      }
    }

    /// <summary>
    /// Only a table named Processes, compared case-insensitively, gets the process-specific view
    /// model; every other table uses the generic data table view model.
    /// </summary>
    private ViewModel CreateViewModel(ViewContext context) {
      if (string.Compare(context.Descriptor.TableName, "Processes", true) == 0) {
        return new ProcessDataTableViewModel(context);
      }
      return new DataTableViewModel(context);
    }

    /// <summary>
    /// Unregisters before disposing, so later GetViews snapshots no longer include the view. A null
    /// view passes through RemoveViewModel and then fails at Dispose, and that exception is caught
    /// and logged here.
    /// </summary>
    public void DestroyView(ViewModel view) {
      try {
        this.RemoveViewModel(view);
        view.Dispose();
      } catch (Exception ex) {
        logger.Error("Error occurred during destroy view.", ex);
      }
    }

    /// <summary>
    /// Direct pass-through to the records database lookup by numeric object id, with no exception
    /// handling.
    /// </summary>
    public paRecord GetRecord(int objectId) {
      return this._recordDB.GetRecordByObjectId(objectId);
    }


    /// <summary>
    /// Finds the session that owns a process by scanning every Sessions record for a match on both
    /// the parsed iSessionID and the process FQDN against ComputerName. On a hit it sets
    /// ShouldApplyDrillUp. Otherwise, including an id that does not parse or a lookup exception, it
    /// clears both drill-up flags and returns the process itself. Example: iSessionID 2 on FQDN
    /// srv1 returns the first session with id 2 whose ComputerName compares equal to srv1.
    /// </summary>
    public paRecord GetSessionsViewFromProcess(paProcessRecord processRecord) {
      try {
        Int32 sessionId;
        // ToString on the raw value means a missing iSessionID throws inside the try and ends on
        // the fallback path.
        if (Int32.TryParse(processRecord.GetValue("iSessionID").ToString(), out sessionId)) {
          var computerName = processRecord.GetValue("FQDN");
          var session = this._recordDB.Query(new ResourceDescriptor("Sessions", RecordsDBQueryType.Records))
                                    .Cast<paSessionRecord>()
                                    .FirstOrDefault(p => p.oData.iSessionID == sessionId && p.oData.ComputerName.CompareTo(computerName) == 0);
          if (session != null) {
            DrillUpProperties.ShouldApplyDrillUp = true;
            return session;
          }
        }
      } catch (Exception ex) {
        logger.Error("Can't get session record", ex);
      }
      DrillUpProperties.ShouldApplyDrillUp = false;
      DrillUpProperties.IsDrillUpMode = false;
      return processRecord;
    }

    /// <summary>
    /// Climbs from a virtual disk to its VM by comparing VMGuid as a string with each VM
    /// ObjectGuid, then prefers the Computers record associated with that VM. It returns the
    /// machine if one exists, else the VM, else the disk itself. Unlike the process lookups, it
    /// leaves DrillUpProperties untouched.
    /// </summary>
    public paRecord GetMachineOrVMFromVDisk(paVDiskRecord vdiskRecord) {
      try {
        var vmGuid = vdiskRecord.GetValue("VMGuid");
        var vm = this._recordDB.Query(new ResourceDescriptor("VMs", RecordsDBQueryType.Records))
                                  .Cast<paVirtualMachineRecord>()
                                  .FirstOrDefault(p => p.ObjectGuid == vmGuid.ToString());
        if (vm != null) {
          var machine = this._recordDB.AssociationManager.FindAssoicatedRecords(vm, "Computers").Cast<paMachineRecord>().FirstOrDefault();
          if (machine != null) {
            return machine;
          }
          return vm;
        }
      } catch (Exception ex) {
        logger.Error("Can't get machine or vm record", ex);
      }
      return vdiskRecord;
    }

    /// <summary>
    /// Matches the process FQDN exactly against each Computers record's sName. A hit sets
    /// ShouldApplyDrillUp; a miss or an exception clears both drill-up flags and returns the
    /// process.
    /// </summary>
    public paRecord GetMachinesViewFromProcess(paProcessRecord processRecord) {
      try {
        var computerName = processRecord.GetValue("FQDN");
        var machine = this._recordDB.Query(new ResourceDescriptor("Computers", RecordsDBQueryType.Records))
                                    .Cast<paMachineRecord>()
                                    .FirstOrDefault(p => p.sName == computerName.ToString());
        if (machine != null) {
          DrillUpProperties.ShouldApplyDrillUp = true;
          return machine;
        }
      } catch (Exception ex) {
        logger.Error("Can't get session record", ex);
      }
      DrillUpProperties.ShouldApplyDrillUp = false;
      DrillUpProperties.IsDrillUpMode = false;
      return processRecord;
    }

    /// <summary>
    /// Same pattern keyed on the process sName against ProcessGroups names, so the first group
    /// whose name equals it is returned.
    /// </summary>
    private paRecord GetApplicationFromProcess(paProcessRecord processRecord) {
      try {
        var sName = processRecord.GetValue("sName");
        var executable = this._recordDB.Query(new ResourceDescriptor("ProcessGroups", RecordsDBQueryType.Records))
                                  .Cast<paProcessGroupRecord>()
                                  .FirstOrDefault(p => p.oData.sName == sName.ToString());
        if (executable != null) {
          DrillUpProperties.ShouldApplyDrillUp = true;
          return executable;
        }
      } catch (Exception ex) {
        logger.Error("Can't get session record", ex);
      }
      DrillUpProperties.ShouldApplyDrillUp = false;
      DrillUpProperties.IsDrillUpMode = false;
      return processRecord;
    }

    /// <summary>
    /// Takes any paRecord because generic records route here too. It reads HostName from the record
    /// and returns the first Hosts record with that Name, with the same flag handling as the
    /// process lookups.
    /// </summary>
    private paRecord GethostFromProcess(paRecord processRecord) {
      try {
        var hostName = processRecord.GetValue("HostName");
        var executable = this._recordDB.Query(new ResourceDescriptor("Hosts", RecordsDBQueryType.Records))
                                  .Cast<paHostRecord>()
                                  .FirstOrDefault(p => p.oData.Name == hostName.ToString());
        if (executable != null) {
          DrillUpProperties.ShouldApplyDrillUp = true;
          return executable;
        }
      } catch (Exception ex) {
        logger.Error("Can't get host record", ex);
      }
      DrillUpProperties.ShouldApplyDrillUp = false;
      DrillUpProperties.IsDrillUpMode = false;
      return processRecord;
    }

    /// <summary>
    /// Entry point for drill-up: the record's entity type and DrillUpProperties.ToView together
    /// pick the lookup. VM, machine, user, disk and DSHA records can only jump to a hypervisor
    /// host, and process records can jump to a session, machine or process group. Any other type
    /// returns the input record unchanged.
    /// </summary>
    public paRecord GetDrillUpViewsForRecord(paRecord record) {
      switch (record.EntityType) {
        case eEntityType.VirtualMachine:
        case eEntityType.Machine:
        case eEntityType.etUser:
        case eEntityType.VDisk:
        case eEntityType.DSHA:
          return GetSessionOrComputerFromGenericRecord(record);
        case eEntityType.Process:
          return GetHostsFromAppRecord(record as paProcessRecord);
      }
      return record;
    }

    /// <summary>
    /// Handles only a ToView of etHypervisorHost, through the record's HostName; other targets
    /// return the record without touching the drill-up flags.
    /// </summary>
    private paRecord GetSessionOrComputerFromGenericRecord(paRecord recordObject) {
      if (DrillUpProperties.ToView == eEntityType.etHypervisorHost) {
        return GethostFromProcess(recordObject as paRecord);
      }
      return recordObject;
    }

    /// <summary>
    /// Checks ToView against session, machine and process group in that order, so at most one
    /// lookup runs; an unmatched target returns the process and leaves the flags as they were.
    /// </summary>
    private paRecord GetHostsFromAppRecord(paProcessRecord recordObject) {
      if (DrillUpProperties.ToView == eEntityType.Session) {
        return GetSessionsViewFromProcess(recordObject as paProcessRecord);
      }
      if (DrillUpProperties.ToView == eEntityType.Machine) {
        return GetMachinesViewFromProcess(recordObject as paProcessRecord);

      }
      if (DrillUpProperties.ToView == eEntityType.ProcessGroup) {
        return GetApplicationFromProcess(recordObject as paProcessRecord);
      }
      return recordObject;
    }

    /// <summary>
    /// Copies the values into a fresh array under the lock, so callers can enumerate the result
    /// while other threads add or remove views.
    /// </summary>
    public ViewModel[] GetViews() {
      ViewModel[] views = null;
      lock (_locker) {
        views = new ViewModel[this._views.Count];
        this._views.Values.CopyTo(views, 0);
      }
      return views;
    }

    #region References
    /// <summary>
    /// Groups each builder's target table under its source table. The source is the table of the
    /// single SetField column and the target is the table of the first SetFields column. Example:
    /// Host2Vm, Host2DSHA and Host2GPU share the Hosts ObjectGuid field, so that source maps to
    /// three targets, and duplicate targets are kept. A null source field fails at TryGetValue and
    /// an empty target list fails at the index; either exception is swallowed and that builder's
    /// target is left out.
    /// </summary>
    private Dictionary<string, List<string>> BuildReferncieRelations() {
      Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
      foreach (var builder in this._relationBuilders) {
        try {
          var relation = builder.Value as ObservableQueryBuilder;
          if (relation != null) {
            string source = relation.field?.TableName;
            List<string> relations;

            if (result.TryGetValue(source, out relations) == false) {
              relations = new List<string>();
              result.Add(source, relations);
            }

            relations.Add(relation.fields[0].TableName);
          }
        }
        catch { /*ignore*/ }
      }
      return result;
    }

    /// <summary>
    /// Returns the live map rather than a copy, so changes made by one caller show up for every
    /// other caller.
    /// </summary>
    public Dictionary<string, List<string>> GetRelations() {
      return this._relations;
    }
    #endregion
  }
}
