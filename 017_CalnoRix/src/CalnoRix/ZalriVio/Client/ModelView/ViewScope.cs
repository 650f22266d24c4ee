/*
 * Decides which records belong to the current view scope, which is either everything or the
 * subtree under one focused folder picked through RootFolderPath. Setting the path re-resolves the
 * folder on a worker task, updates the shared filter state under _Lock and raises ScopeChanged
 * when the scope really moved. While a folder is focused, a cloned records database fed by a
 * subtree aggregation manager answers scope questions for metric resources, and folder paths
 * answer them for machines and processes. Models register per table through CreateObservable so
 * location changes can invalidate their filters, and RemoveModel undoes that registration.
 */
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    public class ViewScope : IViewScope
    {
        #region Members
        /// <summary>
        /// One live observable per model, keyed by model Id; CreateObservable disposes the previous
        /// one before storing a new one, and RemoveModel disposes and drops it.
        /// </summary>
        Dictionary<int, DBRecordObservable> _FilteredObservables = new Dictionary<int, DBRecordObservable>();
        /// <summary>
        /// Guards the filter flag, focused folder, filtered database, observables map and the
        /// per-table model sets.
        /// </summary>
        private object _Lock = new object();


        private IRepositoryTree _Tree;
        private IRecordsDB _RecordsDB;
        private IAggregationMetricsManager _RecordsAggregationManager;
        private ISchemaProvider _SchemaProvider;
        /// <summary>
        /// Table name to the models whose views read that table; association views are entered
        /// under every member table.
        /// </summary>
        private ConcurrentDictionary<string, HashSet<IModel>> _TableViewModels;
        /// <summary>
        /// Resource names whose scope is answered by looking the record up in the filtered database
        /// rather than by folder path.
        /// </summary>
        private HashSet<string> _MetricsFilterResourcesSet;
        private bool _IsMetricFiltered;
        private paTreeContainerEntityRecord _FocusedFolder;

        /// <summary>
        /// Clone of _RecordsDB built lazily by GetMetricsDB while a folder is focused; null when
        /// unfiltered or not yet requested.
        /// </summary>
        private IRecordsDB _RecordsFilteredDB;
        private IAggregationMetricsManager _FilteredAggregationManager;
        private IViewManager _ViewManager;
        private ILocationChangesDispatcher _LocationDispatcher;

        #endregion
        #region Public Properties

        public string RootFolderPath
        {
            get
            {
                // Empty when no folder is focused, otherwise the focused folder's path.
                lock (_Lock)
                {
                    if (_IsMetricFiltered == false)
                        return string.Empty;
                    return _FocusedFolder.Path;
                }
            }
            set
            {
                // The change is applied on a background task, so reading the property straight
                // after setting it can still return the old path.
                UpdateRootAsync(value);
            }
        }

        #endregion
        #region Public Constructor
        public ViewScope(IRepositoryTree tree, IRecordsDB recordsDB, IViewManager viewManager, IAggregationMetricsManager aggregationManager, ILocationChangesDispatcher locationDispatcher)
        {
            _Tree = tree;
            _RecordsDB = recordsDB;
            _RecordsAggregationManager = aggregationManager;
            _SchemaProvider = recordsDB.GetService(typeof(ISchemaProvider)) as ISchemaProvider;
            _ViewManager = viewManager;
            _LocationDispatcher = locationDispatcher;
            // The handler relies on _TableViewModels, which is assigned just below, so an event
            // raised before construction finishes would find it null.
            _LocationDispatcher.LocationChanged += _LocationDispatcher_LocationChanged;

           _TableViewModels = new ConcurrentDictionary<string, HashSet<IModel>>();
           _MetricsFilterResourcesSet = new HashSet<string>() { "ProcessGroups", "Accounts", "Folders", "Hosts" };

            
        }

        #endregion

        #region Public Methods

        private void UpdateRootAsync(string actualFolder)
        {
            // Folder lookup runs outside the lock; only the comparison with the current state and
            // the update happen under it.
            Task.Run(() =>
            {
                if (_Tree.GetRootFolder() == null)
                {
                    // With no root folder the scope is cleared without raising ScopeChanged.
                    UpdateScope(false, null);
                    return;
                }

                var isActualMetricFilter = false;
                paTreeContainerEntityRecord actualFocusedFolder = null;
                // A path that is empty, unknown or resolves to a record that is not a container
                // leaves filtering off.
                if (!string.IsNullOrEmpty(actualFolder))
                    actualFocusedFolder = _Tree.FindRecordByPath(actualFolder) as paTreeContainerEntityRecord;

                if (actualFocusedFolder != null)
                    isActualMetricFilter = true;

                var changeScope = false;

                lock (_Lock)
                {
                    // A change is either a switch between filtered and unfiltered or, with both
                    // filtered, a different folder ID; for example focused ID 7 and a new path
                    // resolving to ID 7 gives no change and no event.
                    if (_IsMetricFiltered != isActualMetricFilter)
                        changeScope = true;
                    else if (_IsMetricFiltered)
                    {
                        if (_FocusedFolder.ID != actualFocusedFolder.ID)
                            changeScope = true;
                    }

                    if (changeScope)
                        UpdateScope(isActualMetricFilter, actualFocusedFolder);
                }

                if (changeScope)
                {
                    // Raised after the lock is released, from the worker task rather than the
                    // setter's thread.
                    ScopeChanged?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Callers hold _Lock, and the C# lock is reentrant, so the nested lock in GetMetricsDB
        /// succeeds on the same thread.
        /// </summary>
        private void UpdateScope(bool metricsFilter, paTreeContainerEntityRecord focusedFolder)
        {
            _IsMetricFiltered = metricsFilter;
            _FocusedFolder = focusedFolder;

            var recordsDBCreated = _RecordsFilteredDB != null;

            // The old subtree manager is tied to the previous folder and clone, so it is disposed
            // on every scope change.
            if (_FilteredAggregationManager != null)
            {
                _FilteredAggregationManager.Dispose();
                _FilteredAggregationManager = null;
            }

            if (_IsMetricFiltered)
            {
                // A clone that already existed is rebuilt at once for the new folder; if none
                // existed it stays lazy until GetMetricsDB is first called.
                if (recordsDBCreated)
                {
                    _RecordsFilteredDB = null;
                    GetMetricsDB();
                }

                return;
            }

            // Turning filtering off only drops the clone; GetMetricsDB then returns _RecordsDB.
            if (recordsDBCreated)
            {
                _RecordsFilteredDB = null;
                return;
            }
        }

        private IRecordsDB GetMetricsDB()
        {
            lock (_Lock)
            {
                if (_IsMetricFiltered == false)
                    return _RecordsDB;

                // First call after focusing a folder clones the full database and starts a subtree
                // aggregation manager for the focused folder ID over that clone.
                if (_RecordsFilteredDB == null)
                {
                    _RecordsFilteredDB = _RecordsDB.Clone() as IRecordsDB;
                    _FilteredAggregationManager = _RecordsAggregationManager.CreateSubTreeManager(_FocusedFolder.ID, _RecordsFilteredDB);
                    _FilteredAggregationManager.Start();
                }

                return _RecordsFilteredDB;
            }
        }

        /// <summary>
        /// Unfiltered scope admits everything; otherwise Events always pass, AccountsView and
        /// association views are judged through their members, metric resources through the
        /// filtered database, and the rest by folder path.
        /// </summary>
        public bool IsInScope(paRecord record)
        {
            lock (_Lock)
            {
                if (_IsMetricFiltered == false)
                    return true;
            }

            switch (record.EntityName)
            {
                case "Events":
                    {
                        return true;
                    }
                case "AccountsView":
                    {
                        return IsAccountViewRecordInScope(record);
                    }
            }

            // The stray second semicolon is an empty statement.
            var resourceName = _ViewManager.GetResourceNameFromTable(record.EntityName); ;
            if (_MetricsFilterResourcesSet.Contains(resourceName))
            {
                return IsInMetricDBScope(record, record.EntityName);
            }

            if (_ViewManager.IsAssociationView(record.EntityName))
            {
                return IsInAssociationView(resourceName, record);
            }

            return IsMachinesAndProcessesInScope(record);
        }

        /// <summary>
        /// Only the first member with a non-null record decides: an account is checked against the
        /// "Accounts" list in the filtered database, any other record by machine and process rules;
        /// no such member gives false.
        /// </summary>
        private bool IsAccountViewRecordInScope(paRecord record)
        {
            var associationRecord = record as AssociationRecord;

            if (associationRecord == null)
            {
                associationRecord = _RecordsDB.AssociationManager.FindAssociation(record, "AccountsView");
                if (associationRecord == null)
                    return false;
            }

            foreach (var associationMemeber in associationRecord.GetAllRecords())
            {
                if (associationMemeber.Record != null)
                {
                    if (associationMemeber.Record is paAccountRecord)
                        return IsInMetricDBScope(associationMemeber.Record, "Accounts");

                    return IsMachinesAndProcessesInScope(associationMemeber.Record);
                }
            }

            return false;
        }

        /// <summary>
        /// A machine resource record is judged by its machine, re-entering IsInScope.
        /// </summary>
        private bool IsMachinesAndProcessesInScope(paRecord record)
        {
            var machineRecord = record as paMachineResourceRecord;
            if (machineRecord != null)
            {
                return IsInScope(machineRecord.oMachine);
            }

            var linuxComputer = record as Records.LinuxDC.paLinuxComputerRecord;
            if (linuxComputer != null)
            {
                // Under a Linux VM folder a Linux computer falls through to the folder path check;
                // under any other focus it is judged by IsLinuxComputerInScope.
                if (_FocusedFolder.EntityType != CalnoRix.ZalriVio.eEntityType.ENTITY_TYPE_LINUX_VM_FOLDER)
                    return IsLinuxComputerInScope(linuxComputer);
            }

            lock (_Lock)
            {
                var recordFolderPath = GetFocusedFolderPath(record);

                // With no focused folder nothing is excluded; a record without a folder path is
                // excluded.
                if (recordFolderPath == null)
                    return true;

                if (record.sFolderPath == null)
                    return false;

                 return IsRecordInFolderScope(record.sFolderPath, recordFolderPath);

            }
        }

        /// <summary>
        /// A focused Linux computer admits every Linux computer; a focused VM extension admits only
        /// computers whose extension GUID equals the focus object GUID; any other focus type
        /// excludes them.
        /// </summary>
        private bool IsLinuxComputerInScope(Records.LinuxDC.paLinuxComputerRecord linuxComputer)
        {
            switch (_FocusedFolder.EntityType)
            {
                case CalnoRix.ZalriVio.eEntityType.ENTITY_TYPE_LINUX_COMPUTER:
                    return true;

                case CalnoRix.ZalriVio.eEntityType.ENTITY_TYPE_LINUX_VM_EXTENSION:
                    if (linuxComputer.oComputerItem.ExtensionGuid.CompareTo(_FocusedFolder.ObjectGuid) == 0)
                        return true;
                   break;
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive prefix match that must end at a path boundary: with focus "A\B", "a\b"
        /// and "A\B\C" are in scope, while "A\BC" leaves "C" and is out.
        /// </summary>
        private bool IsRecordInFolderScope(string recordFolderPath, string recordFocusedFolderPath)
        {
            if (recordFolderPath.StartsWith(recordFocusedFolderPath, StringComparison.InvariantCultureIgnoreCase))
            {
                var restOfPath = recordFolderPath.Remove(0, recordFocusedFolderPath.Length);
                if (string.IsNullOrWhiteSpace(restOfPath))
                {
                    return true;
                }

                if (restOfPath.IndexOf("\\") == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public string GetFocusedFolderPath(paRecord record)
        {
            var actualFolder = _FocusedFolder;

            if (actualFolder == null)
                return null;

            // Datastores under a hypervisor folder are matched against the hypervisor connection
            // path instead of the folder path.
            if (record.EntityName == "Datastores")
            {
                if (actualFolder is paHypervisorFolder)
                {
                    return ((paHypervisorFolder)actualFolder).HypervisorConnection.Path;
                }

                return actualFolder.Path;
            }
            else
            {
                return actualFolder.Path;
            }
        }

        /// <summary>
        /// Unlike the AccountsView check, any member in scope is enough; an association that cannot
        /// be found gives false.
        /// </summary>
        private bool IsInAssociationView(string associationViewName, paRecord record)
        {
            var associationRecord = record as AssociationRecord;

            if (associationRecord == null)
            {
                associationRecord = _RecordsDB.AssociationManager.FindAssociation(record, associationViewName);
                if (associationRecord == null)
                    return false;
            }

            foreach (var associationMemeber in associationRecord.GetAllRecords())

            {
                var memberRecord = associationMemeber.Record;

                if (memberRecord != null && IsMachinesAndProcessesInScope(memberRecord))
                    return true;
            }

            return false;
        }

        private bool IsInMetricDBScope(paRecord record, string listName)
        {
            lock (_Lock)
            {
                // Before the filtered database has been built, metric records count as out of
                // scope.
                if (_RecordsFilteredDB == null)
                    return false;

                return _RecordsFilteredDB.GetRecord(listName, record.ID) != null;
            }
        }

        #endregion
        #region Private Methods

        private void _LocationDispatcher_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Records are grouped by entity name so each registered model is invalidated once per
            // table.
            var groups = e.Records.GroupBy(x => x.EntityName);
            foreach (var group in groups)
            {
                HashSet<IModel> viewModels;
                if (_TableViewModels.TryGetValue(group.Key, out viewModels))
                {
                    foreach (var model in viewModels)
                    {
                        IEnumerable<paRecord> filteredRecords = group;
                        if (model.ViewDescriptor.IsAssoication)
                        {
                            // Association models receive the associations found for the changed
                            // records, with misses dropped; the query is deferred, so it runs when
                            // InvalidateFilter enumerates it.
                            filteredRecords = group.Select(x => _RecordsDB.AssociationManager.FindAssociation(x, model.ResourceDescriptor.ResourceName))
                                                   .Where(x => x != null);
                        }
                        model.InvalidateFilter(filteredRecords);
                    }
                }
            }
        }

        public DBRecordObservable CreateObservable(IModel model)
        {
            var viewDescriptor = model.ViewDescriptor;
            var resourceDescriptor = model.ResourceDescriptor;

            if (viewDescriptor.IsAssoication)
            {
                var namedAssociationsDescriptor = _SchemaProvider.GetNamedAssoication(resourceDescriptor.ResourceName);
                // Association models need a named association in the schema to know which tables
                // to watch.
                if (namedAssociationsDescriptor == null)
                    throw new ArgumentException("There is no named association for the provided resource name.");

                foreach (var table in namedAssociationsDescriptor.Memebers.Select(x => x.Table))
                {
                    // The concurrent dictionary makes set creation atomic, but the sets themselves
                    // are plain HashSets, so additions are made under _Lock.
                    var hashSet = _TableViewModels.GetOrAdd(table, () => new HashSet<IModel>());
                    lock (_Lock)
                        hashSet.Add(model);
                }
            }
            else
            {
                var tableName = viewDescriptor.TableName;
                var hashSet = _TableViewModels.GetOrAdd(tableName, () => new HashSet<IModel>());
                lock (_Lock)
                    hashSet.Add(model);
            }

            bool isFilteredResource = false;
            lock (_Lock)
                isFilteredResource = _MetricsFilterResourcesSet.Contains(resourceDescriptor.ResourceName);

            IRecordsDB reordsDB;
            if (isFilteredResource)
            {
                // Metric resources read the filtered clone while a folder is focused, and the full
                // database otherwise, since GetMetricsDB returns _RecordsDB when unfiltered.
                reordsDB = GetMetricsDB();
            }
            else
            {
                reordsDB = _RecordsDB;
            }

            var newObservable = reordsDB.CreateRecordObservable(model.ResourceDescriptor);

            lock (_Lock)
            {
                DBRecordObservable oldObservable;
                // A model that requests a new observable, for instance after ScopeChanged, gets
                // the old one disposed and replaced.
                if (_FilteredObservables.TryGetValue(model.Id, out oldObservable))
                    oldObservable.Dispose();

                _FilteredObservables[model.Id] = newObservable;
            }

            return newObservable;
        }

        public void RemoveModel(IModel model)
        {
            lock (_Lock)
            {
                DBRecordObservable oldObservable;
                if (_FilteredObservables.TryGetValue(model.Id, out oldObservable))
                    oldObservable.Dispose();

                // The observable is released before unregistering, so it is disposed even when the
                // named association lookup below returns early.
                _FilteredObservables.Remove(model.Id);
            }


            var viewDescriptor = model.ViewDescriptor;
            var resourceDescriptor = model.ResourceDescriptor;

            if (viewDescriptor.IsAssoication)
            {
                var namedAssociationsDescriptor = _SchemaProvider.GetNamedAssoication(resourceDescriptor.ResourceName);
                // Without the named association the member tables cannot be listed, so nothing is
                // unregistered.
                if (namedAssociationsDescriptor == null)
                    return;

                foreach (var table in namedAssociationsDescriptor.Memebers.Select(x => x.Table))
                {
                    HashSet<IModel> hashSet;
                    _TableViewModels.TryGetValue(table, out hashSet);
                    lock (_Lock)
                        hashSet.Remove(model);
                }
            }
            else
            {
                var tableName = viewDescriptor.TableName;
                HashSet<IModel> hashSet;
                _TableViewModels.TryGetValue(tableName, out hashSet);
                lock (_Lock)
                    hashSet.Remove(model);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised from the background task in UpdateRootAsync when the focused folder or filter
        /// state has changed.
        /// </summary>
        public event EventHandler ScopeChanged;

        #endregion
    }
}
