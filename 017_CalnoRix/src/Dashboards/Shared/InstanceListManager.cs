/*
 * Keeps named lists of controller instances for one InstanceListLevel and projects the current
 * list into a bindable collection of root instances. InstancesListDic is keyed by each list's Id
 * string, and InstancesListDataSource mirrors the same lists for UI binding. CurrentList selects
 * which list's instances are turned into ProviderDescriptors and loaded into
 * RootInstancesDataSource; the descriptor shape depends on Level. Init must run first, since
 * selecting a list calls into controllerUIManager. Edits to the current list set IsChanged, which
 * callers read with IsListChanged and reset with ClearChangedList.
 */
namespace Dashboards.Shared
{
    using CalnoRix.Collections;
    using CalnoRix.Common;
    using CalnoRix.Configuration;
    using paCommon.Core.Entities;
    using CalnoRix.InvariantUtilities;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class InstanceListManager
    {
        /// <summary>
        /// Guards InstancesListDic and the binding list. Monitor locks are reentrant, so
        /// AddDefaultList can call SetNewCurrentList while holding it.
        /// </summary>
        private object lockObj = new object();
        private Dictionary<string, InstancesList> InstancesListDic = new Dictionary<string, InstancesList>();
        private InstancesList CurrentList;
        private ControllersUIManager controllerUIManager;
        /// <summary>
        /// Set when the current list is edited or is selected while not known to
        /// controllerUIManager as persistent; reset only by ClearLists and ClearChangedList.
        /// </summary>
        private bool IsChanged;

        public InstanceListManager()
        {
            this.InstancesListDataSource = new System.ComponentModel.BindingList<InstancesList>();
            this.RootInstancesDataSource = new RootInstanceCollection();
        }

        public event EventHandler FetchData;

        public event EventHandler<ListsChangedEventArgs> ListAdded;

        /// <summary>
        /// Must be called before any list selection, because AddDefaultList dereferences
        /// controllerUIManager through SetNewCurrentList. TryGetValue writes null into CurrentList
        /// when no list has the empty-Guid key.
        /// </summary>
        public void Init(InstanceListLevel level, ControllersUIManager controllerUIManager)
        {
            this.controllerUIManager = controllerUIManager;
            this.Level = level;
            this.AddDefaultList();
            this.InstancesListDic.TryGetValue(Guid.Empty.ToString(), out this.CurrentList);
        }

        private void OnListAdded(InstancesList list, InstanceListLevel level)
        {
            EventHandler<ListsChangedEventArgs> listAdded = this.ListAdded;
            if (listAdded != null)
            {
                listAdded(this, new ListsChangedEventArgs(list, level));
            }
        }

        private void OnFetchData()
        {
            EventHandler fetchData = this.FetchData;
            if (fetchData != null)
            {
                fetchData(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Re-resolves CurrentList by its Id and reloads RootInstancesDataSource with isChanged
        /// true, so FetchData is not raised. If CurrentList is null, the empty-Guid entry is read
        /// with the indexer, which throws KeyNotFoundException when that entry is absent.
        /// </summary>
        public void SetCurrentList()
        {
            InstancesList list;
            if(this.CurrentList == null)
            {
                this.CurrentList = this.InstancesListDic[Guid.Empty.ToString()];
            }

            if (this.InstancesListDic.TryGetValue(this.CurrentList.Id.ToString(), out list))
            {
                this.CurrentList = list;

                this.CopyInstancesToDS(true);
            }

            if (!this.controllerUIManager.IsInPersistent(this.Level, this.CurrentList.Id.ToString()))
            {
                this.IsChanged = true;
            }
        }

        /// <summary>
        /// Returns false without reloading when listId already names the current list (ordinal
        /// comparison). Returns true only when the id is found and the switch happens; then
        /// FetchData fires if the reloaded data source is non-empty. IsChanged may be set even when
        /// the id is unknown.
        /// </summary>
        public bool SetNewCurrentList(string listId)
        {
            bool result = false;

            InstancesList list;
            if (this.CurrentList == null)
            {
                this.CurrentList = this.InstancesListDic[Guid.Empty.ToString()];
            }

            if (String.Compare(this.CurrentList.Id.ToString(), listId) == 0)
            {
                return false;
            }

            if (this.InstancesListDic.TryGetValue(listId, out list))
            {
                this.CurrentList = list;

                this.CopyInstancesToDS(false);

                result = true;
            }

            if (!this.controllerUIManager.IsInPersistent(this.Level, this.CurrentList.Id.ToString()))
            {
                this.IsChanged = true;
            }

            return result;
        }

        /// <summary>
        /// Snapshots the list's instances into an array, clears RootInstancesDataSource, then
        /// rebuilds it for the current Level. Passing false requests a FetchData event, which is
        /// raised only when at least one root instance was loaded.
        /// </summary>
        private void CopyInstancesToDS(bool isChanged)
        {
            if (this.CurrentList == null)
            {
                return;
            }

            ControllerInstance[] machines = new ControllerInstance[this.CurrentList.Instances.Count];
            this.CurrentList.Instances.Values.CopyTo(machines, 0);

            this.RootInstancesDataSource.Clear();

            this.AddInstances(machines);

            if ((!isChanged) && (RootInstancesDataSource.Count > 0))
            {
                OnFetchData();
            }
        }

        private void AddInstances(ControllerInstance[] machines)
        {
            // Levels other than these three add nothing, which leaves the data source empty.
            switch (this.Level)
            {
                case InstanceListLevel.Computers:
                    this.AddComputers(machines);
                    break;
                case InstanceListLevel.Users:
                    this.AddUsers(machines);
                    break;
                case InstanceListLevel.Shares:
                    this.AddShares(machines);
                    break;
            }
        }

        private void AddShares(ControllerInstance[] machines)
        {
            ProviderDescriptor[] descriptors = new ProviderDescriptor[machines.Length];

            int i = 0;
            foreach (ControllerInstance machine in machines)
            {
                descriptors[i] = new ProviderDescriptor() 
                {
                    BasePath = machine.Name,
                    Type = ProviderType.Share
                };
                i++;
            }
            AddInstancesFromCode(descriptors);
        }

        /// <summary>
        /// Each name must hold ':', '\\' and ';' in that order, or Substring throws. Example:
        /// "pc1:DOM\\bob;S-1-5" gives Name "pc1", UserAuthority "DOM" (start 4, length 7-3-1=3),
        /// UserName "bob" and UserSid "S-1-5".
        /// </summary>
        private void AddUsers(ControllerInstance[] machines)
        {
            ProviderDescriptor[] descriptors = new ProviderDescriptor[machines.Length];

            int i = 0;
            foreach (ControllerInstance machine in machines)
            {
                string machineName = machine.Name;

                descriptors[i] = new ProviderDescriptor() 
                { 
                    Name = machineName.Substring(0, machineName.IndexOf(":")),
                    UserAuthority = machineName.Substring(machineName.IndexOf(":") + 1, machineName.IndexOf("\\") - machineName.IndexOf(":") - 1), 
                    UserName = machineName.Substring(machineName.IndexOf("\\") + 1, machineName.IndexOf(";") - machineName.IndexOf("\\") - 1),
                    UserSid = machineName.Substring(machineName.IndexOf(";") + 1, machineName.Length - machineName.IndexOf(";") - 1),
                    Type = ProviderType.Users
                };
                i++;
            }
            AddInstancesFromCode(descriptors);
        }

        private void AddComputers(ControllerInstance[] machines)
        {
            ProviderDescriptor[] descriptors = new ProviderDescriptor[machines.Length];

            int i = 0;
            foreach (ControllerInstance machine in machines)
            {
                descriptors[i] = new ProviderDescriptor() 
                {
                    Name = machine.Name,
                    Type = ProviderType.Computers
                };
                i++;
            }
            AddInstancesFromCode(descriptors);
        }

        /// <summary>
        /// Adds each descriptor whose UniqueName is not already present, so duplicates in the input
        /// or in the collection are skipped.
        /// </summary>
        public void AddInstancesFromCode(ProviderDescriptor[] machines)
        {
            foreach (ProviderDescriptor machine in machines)
            {
                RootInstance rootInstance;

                if (!this.RootInstancesDataSource.TryGetValue(machine.UniqueName, out rootInstance))
                {
                    this.RootInstancesDataSource.Add(machine);
                }

            }
        }

        /// <summary>
        /// Adds an empty list under its own Id and raises ListAdded inside the lock. Dictionary.Add
        /// throws if that Id is already present. CurrentList is not changed.
        /// </summary>
        public string AddNewList(string name)
        {
            InstancesList newList = new InstancesList();
            newList.Name = name;

            lock (lockObj)
            {                
                this.InstancesListDic.Add(newList.Id.ToString(), newList);
                this.InstancesListDataSource.Add(newList);
                this.OnListAdded(newList, this.Level);
            }

            return newList.Name;
        }

        /// <summary>
        /// Adds InstancesList.Default to both stores and selects it as current. If its Id is
        /// already present, it is first renamed by SetUniqueNameForDefaultList.
        /// </summary>
        public string AddDefaultList()
        {
            InstancesList defaultList = InstancesList.Default;

            lock (lockObj)
            {
                if (this.InstancesListDic.ContainsKey(defaultList.Id.ToString()))
                {
                    this.SetUniqueNameForDefaultList(defaultList);
                }

                this.InstancesListDic.Add(defaultList.Id.ToString(), defaultList);
                this.InstancesListDataSource.Add(defaultList);
                bool isSetSuccess = this.SetNewCurrentList(defaultList.Id.ToString());
            }

            return defaultList.Name;
        }

        /// <summary>
        /// Appends the first "(n)" suffix, counting from 1, that no existing list name matches
        /// case-insensitively. Example: with "Default" and "Default(1)" present, "Default(1)" is
        /// rejected and the name becomes "Default(2)".
        /// </summary>
        private void SetUniqueNameForDefaultList(InstancesList list)
        {
            bool isSucceed = false;
            int i = 1;
            while (!isSucceed)
            {
                if (!IsDefaultListConainsName(list.Name + "(" + i.ToString() + ")"))
                {
                    list.Name = list.Name + "(" + i.ToString() + ")";
                    isSucceed = true;
                }
                i++;
            }
        }

        private bool IsDefaultListConainsName(string name)
        {
            foreach (InstancesList instancesList in this.InstancesListDic.Values)
            {
                if (String.Compare(instancesList.Name, name, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Inserts or replaces by Id. An older list with the same Id is dropped from the binding
        /// list, and the new one is appended at the end. A null argument returns an empty string.
        /// ListAdded is not raised, and CurrentList is left as is, even if it was the replaced
        /// list.
        /// </summary>
        public string AddList(InstancesList toAdd)
        {
            lock (lockObj)
            {
                if (toAdd == null)
                {
                    return string.Empty;
                }

                InstancesList oldList;

                if (this.InstancesListDic.TryGetValue(toAdd.Id.ToString(), out oldList))
                {
                    bool isRemoceSucceed = this.InstancesListDataSource.Remove(oldList);
                }

                this.InstancesListDic[toAdd.Id.ToString()] = toAdd;
                this.InstancesListDataSource.Add(toAdd);
            }

            return toAdd.Name;
        }

        /// <summary>
        /// Unknown ids are ignored. CurrentList is not cleared even if it is the list removed.
        /// </summary>
        public void RemoveList(string id)
        {
            lock (lockObj)
            {
                InstancesList list;

                if (this.InstancesListDic.TryGetValue(id, out list))
                {
                    bool isRemoveDicSucceed = this.InstancesListDic.Remove(id);
                    bool isRemoceSucceed = this.InstancesListDataSource.Remove(list);
                }
            }
        }

        /// <summary>
        /// Empties the current list's instances and clears the dictionary. InstancesListDataSource
        /// and RootInstancesDataSource keep their items. Afterwards a list with the empty-Guid key
        /// must be added again before SetCurrentList or SetNewCurrentList is called with
        /// CurrentList null, because they read that key with the indexer.
        /// </summary>
        public void ClearLists()
        {
            lock (lockObj)
            {
                if (this.CurrentList != null)
                {
                    this.CurrentList.Instances.Clear();
                }
                this.CurrentList = null;
                this.IsChanged = false;

                this.InstancesListDic.Clear();
            }
        }

        /// <summary>
        /// Adds each value through AddInstance, then raises FetchData once when the data source is
        /// non-empty.
        /// </summary>
        public void AddInstances(StringDictionary uniqueNames)
        {
            if (uniqueNames == null)
            {
                return;
            }

            foreach (string uniqueName in uniqueNames.Values)
            {
                this.AddInstance(uniqueName, true);
            }

            if (RootInstancesDataSource.Count > 0)
            {
                OnFetchData();
            }
        }

        /// <summary>
        /// Only names that CurrentList.AddInstance accepts are projected into
        /// RootInstancesDataSource and mark the list as changed. Nothing happens while CurrentList
        /// is null.
        /// </summary>
        private void AddInstance(string uniqueName, bool isChanged)
        {
            lock (lockObj)
            {
                if (this.CurrentList != null)
                {
                    if (this.CurrentList.AddInstance(uniqueName))
                    {
                        ControllerInstance newInstance = this.CurrentList.Instances[uniqueName];
                        AddInstances(new ControllerInstance[] { newInstance });
                        this.IsChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Removes each name from the current list, then raises FetchData once if root instances
        /// remain.
        /// </summary>
        public void RemoveInstances(List<String> uniqueNames)
        {
            if (uniqueNames == null)
            {
                return;
            }

            foreach (string uniqueName in uniqueNames)
            {
                bool isSucceed = this.RemoveInstance(uniqueName, true);
            }

            if (RootInstancesDataSource.Count > 0)
            {
                OnFetchData();
            }
        }

        /// <summary>
        /// The root entry is looked up before the list removal and is removed by descriptor only
        /// when the list actually dropped the name.
        /// </summary>
        private bool RemoveInstance(string uniqueName, bool isChanged)
        {
            bool result = false;

            lock (lockObj)
            {
                if (this.CurrentList != null)
                {
                    RootInstance rootInstance = this.RootInstancesDataSource[uniqueName];

                    if (this.CurrentList.RemoveInstance(uniqueName))
                    {
                        if (rootInstance != null)
                        {
                            this.RootInstancesDataSource.Remove(rootInstance.GetDescriptor());
                        }

                        this.IsChanged = true;
                    }
                }
            }

            return result;
        }

        public InstancesList GetCurrentList()
        {
            return this.CurrentList;
        }

        /// <summary>
        /// With isSaveNew false, removes the current list from both stores unless its Id is
        /// Guid.Empty. CurrentList itself still points at the removed list. The current list must
        /// not be null here. Passing true does nothing.
        /// </summary>
        public void ManageChangedList(bool isSaveNew)
        {
            if (!isSaveNew)
            {
                //List is changed and we want update it.
                lock (lockObj)
                {
                    if (this.InstancesListDic.ContainsKey(this.CurrentList.Id.ToString()))
                    {
                        if (this.GetCurrentList().Id.CompareTo(Guid.Empty) == 0)
                        {
                            return;
                        }

                        InstancesList oldList;
                        if (!this.InstancesListDic.TryGetValue(this.CurrentList.Id.ToString(), out oldList))
                        {
                            return;
                        }

                        bool isRemoveDicSucceed = this.InstancesListDic.Remove(this.CurrentList.Id.ToString());
                        bool isRemoceSucceed = this.InstancesListDataSource.Remove(oldList);
                    }
                }
            }
        }

        public bool IsListChanged()
        {
            return this.IsChanged;
        }

        public void ClearChangedList()
        {
            this.IsChanged = false;
        }

        public string GetCurrentListId()
        {
            if (this.CurrentList != null)
            {
                return this.CurrentList.Id.ToString();
            }
            return string.Empty;
        }

        public string GetCurrentListName()
        {
            if (this.CurrentList != null)
            {
                return this.CurrentList.Name;
            }
            return string.Empty;
        }

        public void SetCurrentListName(string name)
        {
            if (this.CurrentList != null)
            {
                this.CurrentList.Name = name;
            }
        }

        /// <summary>
        /// Swaps in a clone of dictionary[listId], so later edits to the configuration collection
        /// do not reach this manager. CurrentList is not repointed if it was the old list.
        /// </summary>
        public void ReplaceList(KeyedConfigurationCollection<InstancesList> dictionary, string listId)
        {
            lock (lockObj)
            {
                InstancesList oldList;
                if (this.InstancesListDic.TryGetValue(listId, out oldList))
                {
                    bool isRemoceSucceed = this.InstancesListDataSource.Remove(oldList);
                }

                InstancesList newList = dictionary[listId].Clone();

                this.InstancesListDic[listId] = newList;
                this.InstancesListDataSource.Add(newList);
            }
        }

        /// <summary>
        /// Returns null for a null or empty id or an unknown id.
        /// </summary>
        public InstancesList GetListById(string listId)
        {
            if (string.IsNullOrEmpty(listId))
            {
                return null;
            }

            lock (lockObj)
            {
                InstancesList list;

                if ((this.InstancesListDic != null) && (this.InstancesListDic.TryGetValue(listId, out list)))
                {
                    return list;
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a copy without calling Init. The copy shares controllerUIManager, holds clones of
        /// every list added through AddList (so ListAdded is not raised), starts with an empty
        /// RootInstancesDataSource and copies no event subscribers. Its CurrentList is a separate
        /// clone, not the instance stored in its dictionary.
        /// </summary>
        public InstanceListManager Clone()
        {
            InstanceListManager clone = new InstanceListManager();
            clone.controllerUIManager = this.controllerUIManager;
            clone.Level = this.Level;
            clone.CurrentList = this.CurrentList == null ? null : this.CurrentList.Clone();

            foreach (InstancesList list in this.Values)
            {
                clone.AddList(list.Clone());
            }

            return clone;
        }

        //Syncronize the external changes to run time changes.
        public void SyncInstancesLists(InstanceListManager other)
        {
            // Iterates the Values snapshot, so RemoveList can modify the dictionary during the
            // loop. Lists that exist only in other are not added.
            foreach (InstancesList myList in this.Values)
            {
                InstancesList otherList;
                if (other.TryGetList(myList.Id.ToString(), out otherList))
                {
                    if (String.Compare(myList.Name, otherList.Name) != 0)
                    {
                        myList.Name = otherList.Name;
                    }
                }
                else
                {
                    this.RemoveList(myList.Id.ToString());
                }
            }
        }

        /// <summary>
        /// Takes this instance's lock, so calls on another manager use that manager's lock.
        /// </summary>
        private bool TryGetList(string listId, out InstancesList list)
        {
            lock (lockObj)
            {
                return this.InstancesListDic.TryGetValue(listId, out list);
            }
        }

        /// <summary>
        /// The returned mirror follows later changes to RootInstancesDataSource through its events.
        /// </summary>
        public RootInstanceCollection CreateMiror()
        {
            return new MirorBindingList(this.RootInstancesDataSource);
        }

        /// <summary>
        /// Empties both the data source and the current list's instances without setting IsChanged.
        /// </summary>
        public void ClearCurrentList()
        {
            if (this.RootInstancesDataSource != null)
            {
                this.RootInstancesDataSource.Clear();
            }
            if (this.CurrentList != null)
            {
                this.CurrentList.ClearInstances();
            }
        }

        public InstanceListLevel Level { 
            get;
            private set; 
        }

        public BindingList<InstancesList> InstancesListDataSource { 
            get;
            private set;
        }

        public RootInstanceCollection RootInstancesDataSource { 
            get;
            private set; 
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers may add or remove lists while iterating
        /// it.
        /// </summary>
        public InstancesList[] Values {
            get
            {
                lock (lockObj)
                {
                    InstancesList[] result = new InstancesList[this.InstancesListDic.Count];
                    this.InstancesListDic.Values.CopyTo(result, 0);
                    return result;
                }
            }

            private set { }
        }
    }

    /// <summary>
    /// Carries the added list and the manager's Level for ListAdded subscribers.
    /// </summary>
    public class ListsChangedEventArgs : EventArgs
    {
        public ListsChangedEventArgs(InstancesList list, InstanceListLevel level)
        {
            this.List = list;
            this.Level = level;
        }

        public InstancesList List { get; private set; }
        public InstanceListLevel Level { get; private set; }
    }

    public class InstanceAddedEventArgs : EventArgs
    {
        public InstanceAddedEventArgs()
        {
            
        }

        public InstanceAddedEventArgs(string uniqueName)
        {
            this.UniqueName = uniqueName;
        }

        public string UniqueName { get; set; }
    }

    public class InstanceRemovedEventArgs : EventArgs
    {
        public InstanceRemovedEventArgs()
        {
            
        }
        
        public InstanceRemovedEventArgs(string uniqueName)
        {
            this.UniqueName = uniqueName; 
        }

        public string UniqueName { get; set; }
    }
}
