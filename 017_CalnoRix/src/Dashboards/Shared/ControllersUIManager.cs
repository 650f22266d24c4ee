/*
 * Keeps three instance-list managers (computers, users and shares) behind a controllers view, and
 * routes each view type to one of them. It raises the managers' activity again as its own events.
 * The constructor hooks the engine's folder tree, but the managers exist only after Init, so Init
 * must run before any list call. LoadConfiguration takes the persisted lists collection and merges
 * it into the managers, then picks current lists and raises ConfigurationLoaded. Saving runs the
 * other way: manager lists are cloned into that collection, and the engine then writes its private
 * configuration. Machine removal from the tree prunes instances named after the machine's NetBios
 * name, and a locked set of online machines decides which machines raise MachineUnavailable.
 */
#region Header

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Dashboards.Shared.Interfaces;
using log4net;
using CalnoRix;
using CalnoRix.Collections;
using CalnoRix.Communications.Serialization.Binary;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ControllersManagement;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Core.ADM;
using CalnoRix.General;
using System.Collections.Specialized;
using CalnoRix.ZalriVio;

#endregion Header

namespace Dashboards.Shared
{
	/// <summary>
	/// Acts as the console's controllers component manager: UI code calls in with a
	/// ControllersViewType, and the type is mapped to the computers, users or shares manager.
	/// </summary>
	public class ControllersUIManager : IUIComponentsManager
	{
        /// <summary>
        /// Static so that the static GetAccountDescription can write its debug trace through the
        /// same logger as the instance methods.
        /// </summary>
        private static readonly ILog sm_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Set by the constructor and replaceable through SetConsoleEngine. It supplies providers
		/// and the configuration manager, which writes lists to disk.
		/// </summary>
		private paConsoleEngine m_Engine;
        /// <summary>
        /// Backing field for CurrentView. It is independent of CurrentControllersView, which is
        /// what the view-switching logic reads.
        /// </summary>
        private eUserView m_sCurrentView;


        /// <summary>
        /// Re-reads the launch permission from the security policy each time the tree finishes
        /// loading. Enabled raises EnabledChanged only when the value actually flips.
        /// </summary>
        private void m_pFolderTree_TreeLoaded(object sender, System.EventArgs e)
        {
            Enabled = CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowLaunchControllers();
        }

        /// <summary>
        /// Created by Init and null until then, so any method that calls into it before Init throws
        /// a NullReferenceException.
        /// </summary>
        public InstanceListManager ComputersListManager { get; set; }

		public InstanceListManager UsersListManager { get; set; }

		public InstanceListManager SharedListManager { get; set; }

        /// <summary>
        /// The persisted lists collection. LoadConfiguration sets it and UnloadConfigurationHandle
        /// sets it back to null; the save paths check for null before writing into it.
        /// </summary>
        public ControllersInstancesList ControllersLists { get; set; }

		/// <summary>
		/// Only stores the value; unlike Enabled, it raises no event, and an equal value is
		/// ignored.
		/// </summary>
		public eUserView CurrentView
		{
			get { return m_sCurrentView; }
			set
			{
				if (value == m_sCurrentView)
				{
					return;
				}

				m_sCurrentView = value;
			}
		}

		/// <summary>
		/// Raised by SwitchView before CurrentControllersView changes, so handlers still read the
		/// old view.
		/// </summary>
		public event EventHandler BeforeSwitchControllersView;

		/// <summary>
		/// Raised by SwitchView after the change, carrying the new view, the previous view and
		/// whether the request came from the main view.
		/// </summary>
		public event EventHandler<SwitchedViewEventArgs> SwitchedView;

		public event EventHandler<OperationInvokedEventArgs> OperationInvoked;

		/// <summary>
		/// Raised by SwitchToDefaultListAndClearIt for every view type, including ones whose lists
		/// it does not touch.
		/// </summary>
		public event EventHandler SwitchToDefult;

		/// <summary>
		/// Raised at the end of SetLastStatuses, once persisted lists have been added to the
		/// managers.
		/// </summary>
		public event EventHandler LoadListsToCombo;

		/// <summary>
		/// Raised by SwitchList just before a manager changes its current list, and only when the
		/// requested id differs from the current one.
		/// </summary>
		public event EventHandler SwitchingList;

		public event EventHandler ConfigurationLoaded;

		public event EventHandler ConfigurationUnloaded;

		public event EventHandler ListChanged;

        /// <summary>
        /// Relays FetchData from any of the three managers, always with this object as sender and
        /// empty arguments.
        /// </summary>
        public event EventHandler FetchData;

        public event EventHandler ListAdded;

        /// <summary>
        /// Raised together with GetMachineUniqueName on the same arguments object, which is raised
        /// first so its handlers can fill in data before this one reads it.
        /// </summary>
        public event EventHandler<MachineRecordUnavailableEventArgs> MachineUnavailable;

        public event EventHandler<MachineRecordUnavailableEventArgs> GetMachineUniqueName;

        public event EventHandler EnabledChanged;

		/// <summary>
		/// Only subscribes to the folder tree and enables the component; the list managers are not
		/// created here, so Init has to follow. The initial true value is set directly, so no
		/// EnabledChanged is raised.
		/// </summary>
		public ControllersUIManager(paConsoleEngine engine)
		{
			m_Engine = engine;
            // Removing a machine record from the repository prunes that machine's instances
            // through m_pFolderTree_RepositoryChanged.
            engine.FolderTree.RepositoryChanged += new EventHandler<RepositoryChangedEventArgs>(m_pFolderTree_RepositoryChanged);
            engine.FolderTree.TreeLoaded += new EventHandler(m_pFolderTree_TreeLoaded);
            m_IsEnabled = true;
		}

        /// <summary>
        /// Changed only by SwitchView; Init sets it to None.
        /// </summary>
        public ControllersViewType CurrentControllersView { get; private set; }

        /// <summary>
        /// Maps the current view to a provider level. The four computer views map to Computers and
        /// FileSystemShared maps to Share. Every other value, including None and the two user
        /// views, falls through to Users; for example, None gives Users.
        /// </summary>
        public ProviderType CurrentLevel
        {
            get
            {
                if (CurrentControllersView == ControllersViewType.FileSystemComputers ||
                    CurrentControllersView == ControllersViewType.InstalledSoftwaresComputers ||
                    CurrentControllersView == ControllersViewType.RegistryComputers ||
                    CurrentControllersView == ControllersViewType.Services)
                {
                    return ProviderType.Computers;
                }

                if (CurrentControllersView == ControllersViewType.FileSystemShared)
                {
                    return ProviderType.Share;
                }

                return ProviderType.Users;
            }
        }

        /// <summary>
        /// Backing field for Enabled; the constructor sets it to true.
        /// </summary>
        private bool m_IsEnabled;
        public bool Enabled
        {
            get { return m_IsEnabled; }

            set
            {
                if (value == m_IsEnabled)
                {
                    return;
                }
                    
                m_IsEnabled = value;
                // Fired only after the field is updated, so handlers that read Enabled see the new
                // value.
                FireEnabledChanged();
            }
        }

        public void NotifyConfigurationLoaded()
        {
            if (null != ConfigurationLoaded)
            {
                ConfigurationLoaded(this, System.EventArgs.Empty);
            }
        }

        public void NotifyConfigurationUnloaded()
        {
            if (null != ConfigurationUnloaded)
            {
                ConfigurationUnloaded(this, System.EventArgs.Empty);
            }    
        }

        private void FireEnabledChanged()
        {
            if (null != EnabledChanged)
            {
                EnabledChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reacts only to Remove actions whose child is a machine record; additions, other change
        /// types and non-machine children are ignored.
        /// </summary>
        void m_pFolderTree_RepositoryChanged(object sender, RepositoryChangedEventArgs e)
        {
            if (e.Action == RepositoryItemChangeType.Remove)
            {
                if (e.Child is paMachineRecord)
                {
                    RemoveMachineRecordEventArgs args = new RemoveMachineRecordEventArgs(e.Child as paMachineRecord);
                    HandleMachineRemove(args);
                }
            }
        }

        /// <summary>
        /// Computers are pruned before users, so an exception while pruning computers also skips
        /// the users pruning. The exception is logged as an error and not rethrown, so the tree's
        /// event keeps going.
        /// </summary>
        void HandleMachineRemove(RemoveMachineRecordEventArgs e)
        {
            try
            {
                RemoveComputerLists(e);
                RemoveUsersLists(e);
            }
            catch (System.Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during remove controllers instance.\r\n" + sxEventLog.GetExceptionDescription(ex));
            }
        }

        /// <summary>
        /// User instances belong to a machine when their name starts with its NetBios name plus a
        /// colon; the test is case-sensitive. For NetBios "PC1", "PC1:DOM\bob;S" is removed, but
        /// "pc1:DOM\bob;S" and "PC10:DOM\bob;S" are not.
        /// </summary>
        void RemoveUsersLists(RemoveMachineRecordEventArgs e)
        {
            foreach (InstancesList objList in UsersListManager.Values)
            {
                // Matches are gathered first and removed afterwards, so the instances collection
                // is not changed while it is being enumerated.
                List<ControllerInstance> instancesToRemove = new List<ControllerInstance>();

                foreach (ControllerInstance cnInstance in objList.Instances.Values)
                {
                    if (cnInstance.Name.StartsWith(e.Machine.NetBios + ":"))
                    {
                        instancesToRemove.Add(cnInstance);
                    }
                }

                foreach (ControllerInstance instance in instancesToRemove)
                {
                    objList.RemoveInstance(instance.Name);
                }
            }

            // Root instances in the data source are pruned with the same prefix test and removed
            // by their descriptor.
            List<RootInstance> listToRemove = new List<RootInstance>();

            foreach (RootInstance rInstance in UsersListManager.RootInstancesDataSource)
            {
                if (rInstance.UniqueName.StartsWith(e.Machine.NetBios + ":"))
                {
                    listToRemove.Add(rInstance);
                }
            }

            foreach (RootInstance rInstance in listToRemove)
            {
                UsersListManager.RootInstancesDataSource.Remove(rInstance.GetDescriptor());
            }
        }

        /// <summary>
        /// Computer instances are named after the machine itself, so the whole name is compared
        /// with the NetBios name, ignoring case; "pc1" matches "PC1", but "PC1:x" does not.
        /// </summary>
        void RemoveComputerLists(RemoveMachineRecordEventArgs e)
        {
            foreach (InstancesList objList in ComputersListManager.Values)
            {
                List<ControllerInstance> instancesToRemove = new List<ControllerInstance>();

                foreach (ControllerInstance cnInstance in objList.Instances.Values)
                {
                    if (String.Compare(cnInstance.Name, e.Machine.NetBios, true) == 0)
                    {
                        instancesToRemove.Add(cnInstance);
                    }
                }

                foreach (ControllerInstance instance in instancesToRemove)
                {
                    bool bRemoved = objList.RemoveInstance(instance.Name);
                }
            }

            // Matching root instances are collected, then removed by descriptor, so the data
            // source is not changed during its own enumeration.
            List<RootInstance> listToRemove = new List<RootInstance>();

            foreach (RootInstance rInstance in ComputersListManager.RootInstancesDataSource)
            {
                if (String.Compare(rInstance.UniqueName, e.Machine.NetBios, true) == 0)
                {
                    listToRemove.Add(rInstance);
                }
            }

            foreach (RootInstance rInstance in listToRemove)
            {
                ComputersListManager.RootInstancesDataSource.Remove(rInstance.GetDescriptor());
            }
        }

		/// <summary>
		/// Every call replaces all three managers with new ones, so lists held by earlier managers
		/// are dropped. FetchData is wired for all three managers, but ListAdded is wired only for
		/// computers and shares, so a list added at the users level never triggers OnListAdded.
		/// </summary>
		public void Init()
		{
			//Inits lists
			ComputersListManager = new InstanceListManager();
			UsersListManager = new InstanceListManager();
			SharedListManager = new InstanceListManager();

			ComputersListManager.Init(InstanceListLevel.Computers, this);
			UsersListManager.Init(InstanceListLevel.Users, this);
			SharedListManager.Init(InstanceListLevel.Shares, this);

			//Inits handlers
			ComputersListManager.FetchData += new EventHandler(FireFetchData);
			ComputersListManager.ListAdded += new EventHandler<ListsChangedEventArgs>(OnListAdded);
			UsersListManager.FetchData += new EventHandler(FireFetchData);
            SharedListManager.FetchData += new EventHandler(FireFetchData);
            SharedListManager.ListAdded += new EventHandler<ListsChangedEventArgs>(OnListAdded);

            // Starting at None makes the first main-view SwitchView with None pick its view from
            // the lockdown restrictions in GetViewFromADM.
            CurrentControllersView = ControllersViewType.None;
		}

		/// <summary>
		/// Makes a newly added list current, using one view type that stands for its level.
		/// SwitchList acts only on computer and shared view types, so the Users branch changes
		/// nothing. ListAdded is raised in every case, after any switch.
		/// </summary>
		private void OnListAdded(object sender, ListsChangedEventArgs e)
		{
			switch (e.Level)
			{
				case InstanceListLevel.Computers:
                    SwitchList(ControllersViewType.Services, e.List.Id.ToString());
					break;
				case InstanceListLevel.Users:
                    SwitchList(ControllersViewType.RegistryUsers, e.List.Id.ToString());
					break;
				case InstanceListLevel.Shares:
                    SwitchList(ControllersViewType.FileSystemShared, e.List.Id.ToString());
					break;
			}
			
			FireListAdded();
		}

        /// <summary>
        /// Replaces the original sender with this object, so subscribers never see which manager
        /// asked for data.
        /// </summary>
        private void FireFetchData(object sender, System.EventArgs e)
        {
            if (null != FetchData)
            {
                FetchData(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Exceptions are logged as errors and swallowed, so callers cannot tell whether loading
        /// succeeded. SetLastStatuses catches its own failures, so current lists are still set and
        /// ConfigurationLoaded is still raised after a partial merge.
        /// </summary>
        public void LoadConfiguration(ControllersInstancesList ret)
        {
            try
            {
                ControllersLists = ret;
                SyncDataAfterLoadConfig();
            }
            catch (System.Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during load controllers configuration.\r\n{0}", sxEventLog.GetExceptionDescription(e)));
            }
        }

        /// <summary>
        /// The order matters: persisted lists must be merged into the managers before each manager
        /// picks its current list, and subscribers are told only once both steps are done.
        /// </summary>
        public void SyncDataAfterLoadConfig()
        {
            SetLastStatuses();
            SetCurrentLists();
            NotifyConfigurationLoaded();
        }

        /// <summary>
        /// The collection reference is dropped first, so later saves do nothing. If clearing a
        /// manager throws, the rest of the managers stay uncleared and ConfigurationUnloaded is not
        /// raised; the error is logged instead.
        /// </summary>
        public void UnloadConfigurationHandle()
        {
            try
            {
                ControllersLists = null;
                this.ComputersListManager.ClearLists();
                this.SharedListManager.ClearLists();
                this.UsersListManager.ClearLists();
                NotifyConfigurationUnloaded();
            }
            catch (System.Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Error,
                                   string.Format("Unexpected error occurred during unload controllers configuration.\r\n{0}",
                                                 sxEventLog.GetExceptionDescription(e)));
            }
        }

		/// <summary>
		/// Each manager picks its own current list; this has to run after the lists have been
		/// loaded in.
		/// </summary>
		public void SetCurrentLists()
		{
			ComputersListManager.SetCurrentList();
			SharedListManager.SetCurrentList();
			UsersListManager.SetCurrentList();
		}

		/// <summary>
		/// The default and current lists are settled first. After that, each persisted computer and
		/// share list whose id is not yet in its manager is added as a clone, and lists already
		/// present are kept. User lists are never loaded from the collection. Any failure is logged
		/// as a warning, with only the message, and the combo event is then skipped.
		/// </summary>
		private void SetLastStatuses()
		{
			try
			{
				//Set default at first
				SetDefaultList();

				//Set other lists
				foreach (InstancesList objList in ControllersLists.ComputerListsCollection.Values)
				{
					if (ComputersListManager.GetListById(objList.Id.ToString()) == null)
					{
						// Cloning keeps the persisted collection independent of later edits made
						// through the manager until a save copies them back.
						ComputersListManager.AddList(objList.Clone());
					}
				}

				foreach (InstancesList objList in ControllersLists.SharesListsCollection.Values)
				{
					if (SharedListManager.GetListById(objList.Id.ToString()) == null)
					{
						SharedListManager.AddList(objList.Clone());
					}
				}

				FireLoadListsToCombo();
			}
			catch (System.Exception e)
			{
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during set controllers lists.\r\nError: " + e.Message);
			}
		}

		/// <summary>
		/// For computers and shares in turn, makes sure a current list exists: the default list is
		/// added if missing, or otherwise made current. The current list is then either reloaded
		/// from the persisted collection, or, if the collection lacks it, the manager's default
		/// list is cloned into the collection. Users only get a default list when their manager has
		/// no lists.
		/// </summary>
		private void SetDefaultList()
		{
			InstancesList currentList = ComputersListManager.GetCurrentList();
			// One id is the default for both the computers and shares levels, and it is also the
			// key used in both persisted collections.
			string defaultId = InstancesList.Default.Id.ToString();

			if (currentList == null)
			{
				if (ComputersListManager.GetListById(defaultId) == null)
				{
					ComputersListManager.AddDefaultList();
				}
				else
				{
					ComputersListManager.SetNewCurrentList(defaultId);
				}

				currentList = ComputersListManager.GetCurrentList();
			}

			// The key test uses the id's string form, matching how lists are stored by
			// TrySaveListToConfiguration and SetPersistentData.
			if (ControllersLists.ComputerListsCollection.ContainsKey(currentList.Id.ToString()))
			{
				ComputersListManager.ReplaceList(ControllersLists.ComputerListsCollection, currentList.Id.ToString());
			}
			else
			{
				InstancesList list = ComputersListManager.GetListById(defaultId);

				if (list != null)
				{
					// Writing the default under its id means a first load with an empty collection
					// leaves a persisted default list behind.
					ControllersLists.ComputerListsCollection[defaultId] = list.Clone();
				}
			}

			// Repeats the computers procedure for shares, with the shares manager and the shares
			// collection.
			currentList = SharedListManager.GetCurrentList();

			if (currentList == null)
			{
				if (SharedListManager.GetListById(defaultId) == null)
				{
					SharedListManager.AddDefaultList();
				}
				else
				{
					SharedListManager.SetNewCurrentList(defaultId);
				}

				currentList = SharedListManager.GetCurrentList();
			}

			if (ControllersLists.SharesListsCollection.ContainsKey(currentList.Id.ToString()))
			{
				SharedListManager.ReplaceList(ControllersLists.SharesListsCollection, currentList.Id.ToString());
			}
			else
			{
				InstancesList list = SharedListManager.GetListById(defaultId);

				if (list != null)
				{
					ControllersLists.SharesListsCollection[defaultId] = list.Clone();
				}
			}

			// Users are handled only when the manager has no current list, and a default list is
			// added only if the manager has no lists at all.
			if (UsersListManager.GetCurrentList() == null)
			{
				if (UsersListManager.Values.Length == 0)
				{
					UsersListManager.AddDefaultList();
				}
				UsersListManager.GetCurrentList();
			}
		}

		private void FireListAdded()
		{
			if (null != this.ListAdded)
			{
				ListAdded(this, System.EventArgs.Empty);
			}		
		}

		public void FireSwitchingList()
		{
			if (null != SwitchingList)
			{
				SwitchingList(this, System.EventArgs.Empty);
			}		
		}

		public void FireSwitchToDefult()
		{
			if (null != SwitchToDefult)
			{
				SwitchToDefult(this, System.EventArgs.Empty);
			}
		}

		public void FireLoadListsToCombo()
		{
			if (null != LoadListsToCombo)
			{
				LoadListsToCombo(this, System.EventArgs.Empty);
			}		
		}

        /// <summary>
        /// Copies one list into the persisted collection and then writes the whole configuration.
        /// Unlike SaveLists, it leaves the managers' changed flags alone. A Users level copies
        /// nothing but still writes the file.
        /// </summary>
        public void SaveList(InstanceListLevel level, string id)
        {
            try
            {
                TrySaveListToConfiguration(level, id);
                TrySaveListsToDisk();
            }
            catch (System.Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during save controllers lists.\r\nError: " + sxEventLog.GetExceptionDescription(e));
            }
        }

        /// <summary>
        /// Rebuilds both persisted collections from the managers and writes them out. The finally
        /// block clears the changed flags of all three managers even when an error occurred.
        /// </summary>
        public void SaveLists()
        {
            try
            {
                SetPersistentData();
                TrySaveListsToDisk();
            }
            catch (System.Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during save controllers lists.\r\nError: " + sxEventLog.GetExceptionDescription(e));
            }
            finally
            {
                ComputersListManager.ClearChangedList();
                SharedListManager.ClearChangedList();
                UsersListManager.ClearChangedList();
            }
        }

        /// <summary>
        /// Writes the engine's private configuration. Failures are logged as warnings and not
        /// rethrown, so callers carry on as if the write succeeded.
        /// </summary>
        private void TrySaveListsToDisk()
        {
            try
            {
                m_Engine.ConfigurationManager.SavePrivateConfiguration();
            }
            catch (System.Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during save controllers lists to disk.\r\nError: "
                    + sxEventLog.GetExceptionDescription(e));
            }
        }

        /// <summary>
        /// Only Computers and Shares are handled. A missing manager, an unknown id or a null
        /// collection leaves the collection untouched. Otherwise the clone overwrites any entry
        /// with the same id string.
        /// </summary>
        private void TrySaveListToConfiguration(InstanceListLevel level, string listId)
		{
			InstancesList list;
			switch (level)
			{
				case InstanceListLevel.Computers:
					if (ComputersListManager == null)
					{
						break;
					}
					list = ComputersListManager.GetListById(listId);
					if (list != null && ControllersLists != null)
					{
						ControllersLists.ComputerListsCollection[list.Id.ToString()] = list.Clone();
					}
					break;
				case InstanceListLevel.Shares:
					if (SharedListManager == null)
					{
						break;
					}
					InstancesList sharesList = SharedListManager.GetListById(listId);
					if (sharesList != null)
					{
						if (ControllersLists != null)
						{
							ControllersLists.SharesListsCollection[sharesList.Id.ToString()] = sharesList.Clone();
						}
					}
					break;
			}
		}

		/// <summary>
		/// Clears each collection before refilling it, so a list deleted from a manager also
		/// disappears from the persisted data. The user lists are not persisted, and a null
		/// collection makes this a no-op.
		/// </summary>
		public void SetPersistentData()
		{
			try
			{
				if (ControllersLists == null)
				{
					return;
				}

				if (ComputersListManager != null)
				{
					ControllersLists.ComputerListsCollection.Clear();

					foreach (InstancesList list in ComputersListManager.Values)
					{
						ControllersLists.ComputerListsCollection[list.Id.ToString()] = list.Clone();
					}
				}

				if (SharedListManager != null)
				{
					ControllersLists.SharesListsCollection.Clear();

					foreach (InstancesList list in SharedListManager.Values)
					{
						ControllersLists.SharesListsCollection[list.Id.ToString()] = list.Clone();
					}
				}
			}
			catch (System.Exception e)
			{
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during set controllers lists.\r\nError: " + sxEventLog.GetExceptionDescription(e));
			}
		}

		/// <summary>
		/// Reloads a list from the persisted collection into its manager, which drops unsaved
		/// edits. The Users level is ignored, and ControllersLists must be set.
		/// </summary>
		private void SetList(string listId, InstanceListLevel level)
		{
			switch (level)
			{
				case InstanceListLevel.Computers:
					ComputersListManager.ReplaceList(ControllersLists.ComputerListsCollection, listId);
					break;
				case InstanceListLevel.Shares:
					SharedListManager.ReplaceList(ControllersLists.SharesListsCollection, listId);
					break;
			}
		}

		private void FireBeforeSwitchControllersView()
		{
			if (null != this.BeforeSwitchControllersView)
			{
				BeforeSwitchControllersView(this, System.EventArgs.Empty);
			}		
		}

		private void FireSwtichedControllersView(ControllersViewType newView, ControllersViewType oldView, bool isFromMainView)
		{
			if (null != this.SwitchedView)
			{
				SwitchedView(this, new SwitchedViewEventArgs(newView, oldView, isFromMainView));
			}
		}

		private void FireOperationInvoked(OperationInvokedInfo operationInvoked)
		{
			if (null != this.OperationInvoked)
			{
				OperationInvoked(this, new OperationInvokedEventArgs(operationInvoked));
			}		
		}

		/// <summary>
		/// Only the engine reference changes. The folder tree subscriptions made in the constructor
		/// stay on the original engine's tree.
		/// </summary>
		public void SetConsoleEngine(paConsoleEngine engine)
		{
			m_Engine = engine;
		}

        /// <summary>
        /// A None request from the main view keeps the current view, or picks a permitted view when
        /// none is set yet. A None request from elsewhere switches to None. For example, from None
        /// with Services locked down but RegistryComputers open, the main view gets
        /// RegistryComputers.
        /// </summary>
        public void SwitchView(ControllersViewType viewType, bool isFromMainView)
        {
            if ((ControllersViewType.None == viewType) && isFromMainView)
            {
                if (CurrentControllersView == ControllersViewType.None)
                {
                    viewType = GetViewFromADM();
                }
                else
                {
                    viewType = CurrentControllersView;
                }
            }

            // Switching to the current view raises neither event.
            if (CurrentControllersView == viewType)
            {
                return;
            }

            ControllersViewType tmpPrevView = CurrentControllersView;
            FireBeforeSwitchControllersView();
            CurrentControllersView = viewType;
            FireSwtichedControllersView(CurrentControllersView, tmpPrevView, isFromMainView);
        }

        /// <summary>
        /// Returns the first view whose node has no lockdown restriction, checked in a fixed order.
        /// If all six nodes are restricted, it returns FileSystemShared without checking the shares
        /// node.
        /// </summary>
        private ControllersViewType GetViewFromADM()
        {
            if (!ADMFactory.HasLockdownRestrictions("ServicesControllerNode"))
            {
                return ControllersViewType.Services;
            }
            else if (!ADMFactory.HasLockdownRestrictions("RegistryComputersControllerNode"))
            {
                return ControllersViewType.RegistryComputers;
            }
            else if (!ADMFactory.HasLockdownRestrictions("FileSystemControllerNode"))
            {
                return ControllersViewType.FileSystemComputers;
            }
            else if (!ADMFactory.HasLockdownRestrictions("ProgramsComputersControllerNode"))
            {
                return ControllersViewType.InstalledSoftwaresComputers;
            }
            else if (!ADMFactory.HasLockdownRestrictions("RegistryUserControllerNode"))
            {
                return ControllersViewType.RegistryUsers;
            }
            else if (!ADMFactory.HasLockdownRestrictions("ProgramsUserControllerNode"))
            {
                return ControllersViewType.InstalledSoftwaresUsers;
            }
            else
            {
                return ControllersViewType.FileSystemShared;
            }
        }

		/// <summary>
		/// Computer and user views reset their manager to the default list and empty it.
		/// FileSystemShared and None change no list, but the event is raised for every view.
		/// </summary>
		public void SwitchToDefaultListAndClearIt(ControllersViewType viewType)
		{
			switch (viewType)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
					ComputersListManager.SetNewCurrentList(InstancesList.Default.Id.ToString());
					ComputersListManager.ClearCurrentList();
					break;
				case ControllersViewType.RegistryUsers:
				case ControllersViewType.InstalledSoftwaresUsers:
					UsersListManager.SetNewCurrentList(InstancesList.Default.Id.ToString());
					UsersListManager.ClearCurrentList();
					break;
			}

			FireSwitchToDefult();
		}

        /// <summary>
        /// The state is cast with "as", so a value that is not a StringDictionary reaches the
        /// manager as null. None adds nothing.
        /// </summary>
        public void AddInstances(ControllersViewType viewType, object state)
        {
            switch (viewType)
            {
                case ControllersViewType.Services:
                case ControllersViewType.RegistryComputers:
                case ControllersViewType.FileSystemComputers:
                case ControllersViewType.InstalledSoftwaresComputers:
                    ComputersListManager.AddInstances(state as StringDictionary);
                    break;
                case ControllersViewType.RegistryUsers:
                case ControllersViewType.InstalledSoftwaresUsers:
                    UsersListManager.AddInstances(state as StringDictionary);
                    break;
                case ControllersViewType.FileSystemShared:
                    SharedListManager.AddInstances(state as StringDictionary);
                    break;
            }
        }

        /// <summary>
        /// True when the two views are served by different managers (computers, users or shares).
        /// Services to RegistryComputers gives false, Services to RegistryUsers gives true, and
        /// None on either side gives false.
        /// </summary>
        public bool SwitchedListType(ControllersViewType oldType, ControllersViewType newType)
		{
			switch (oldType)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
                    if (newType == ControllersViewType.FileSystemShared ||
                        newType == ControllersViewType.RegistryUsers || newType == ControllersViewType.InstalledSoftwaresUsers)
						return true;
					break;
                case ControllersViewType.RegistryUsers:
                case ControllersViewType.InstalledSoftwaresUsers:
                    if (newType == ControllersViewType.FileSystemShared ||
                        newType == ControllersViewType.FileSystemComputers || newType == ControllersViewType.InstalledSoftwaresComputers ||
                        newType == ControllersViewType.RegistryComputers || newType == ControllersViewType.Services)
						return true;
					break;
                case ControllersViewType.FileSystemShared:
                    if (newType == ControllersViewType.RegistryUsers || newType == ControllersViewType.InstalledSoftwaresUsers ||
                        newType == ControllersViewType.FileSystemComputers || newType == ControllersViewType.InstalledSoftwaresComputers ||
                        newType == ControllersViewType.RegistryComputers || newType == ControllersViewType.Services)
                        return true;
                    break;
			}

			return false;
		}

		/// <summary>
		/// Only computer and shared views are handled; user views and None do nothing. The id
		/// comparison ignores case, so a current id "ABC" and a requested "abc" count as already
		/// selected. SwitchingList is raised before the manager changes.
		/// </summary>
		public void SwitchList(ControllersViewType viewType, string listId)
        {
			InstancesList toSwitchTo = null;
			switch (viewType)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
					toSwitchTo = ComputersListManager.GetCurrentList();
					if (toSwitchTo != null)
					{
                        if (String.Compare(toSwitchTo.Id.ToString(), listId, true) == 0)
						{
							return;
						}
					}
					FireSwitchingList();
                    ComputersListManager.SetNewCurrentList(listId);
					break;
                case ControllersViewType.FileSystemShared:
					toSwitchTo = SharedListManager.GetCurrentList();
					if (toSwitchTo != null)
					{
                        if (String.Compare(toSwitchTo.Id.ToString(), listId, true) == 0)
						{
							return;
						}
					}
					FireSwitchingList();
					SharedListManager.SetNewCurrentList(listId);
					break;
			}
        }

		/// <summary>
		/// None, or any value not listed, gives null.
		/// </summary>
		public InstancesList GetCurrentList(ControllersViewType viewType)
        {
            switch (viewType)
            {
                case ControllersViewType.Services:
                case ControllersViewType.RegistryComputers:
                case ControllersViewType.FileSystemComputers:
                case ControllersViewType.InstalledSoftwaresComputers:
                    return ComputersListManager.GetCurrentList();
                case ControllersViewType.RegistryUsers:
                case ControllersViewType.InstalledSoftwaresUsers:
                    return UsersListManager.GetCurrentList();
                case ControllersViewType.FileSystemShared:
                    return SharedListManager.GetCurrentList();
            }

            return null;
        }

		public bool IsCurrentView(ControllersViewType controllersViewType)
		{
			return (controllersViewType == CurrentControllersView);
		}

		/// <summary>
		/// Returns the NetBios names of the connected computers, in the order the information
		/// source manager returns them.
		/// </summary>
		public string[] EnumNetworkMachines()
		{
            List<paMachineRecord> records = m_Engine.GetProvider<IInformationSourceManager>().GetConnectedComputers();
            string[] array = records.Select(r => r.NetBios).ToArray();
            return array;
		}

        /// <summary>
        /// Builds one description for each non-Linux machine on which each account has processes. A
        /// failed query is logged and rethrown to the caller, and records that are not account
        /// records are skipped.
        /// </summary>
        public string[] EnumMachineUsers()
        {
            sm_logger.Debug("ControllersUIManager.EnumMachineUsers() - Enter");

            List<string> newList = new List<string>();
            IRecordsDB recordsDB = m_Engine.GetProvider<IRecordsDB>();

            IEnumerable<paRecord> records = null;

            try
            {
                sm_logger.Debug("ControllersUIManager.EnumMachineUsers() - before recordsDB.Query(..)");

                // Cast is lazy, so both the Count below and the loop enumerate the query result,
                // and an element that is not a paRecord throws when it is reached.
                records = recordsDB.Query(new ResourceDescriptor("Accounts", RecordsDBQueryType.Records)).Cast<paRecord>();

                if (null == records)
                {
                    sm_logger.Debug("ControllersUIManager.EnumMachineUsers() - After recordsDB.Query(..) .   records == NULL");
                }
                else
                {
                    sm_logger.DebugFormat("ControllersUIManager.EnumMachineUsers() - After recordsDB.Query(..) - Amount of records found: {0}", records.Count());
                }
            }
            catch (Exception ex)
            {
                sm_logger.DebugFormat("ControllersUIManager.EnumMachineUsers() - recordsDB.Query(..) failed. Exzception= {0}", ex.ToString());
                throw;
            }

            sm_logger.Debug("ControllersUIManager.EnumMachineUsers() - before loop");

            // Descriptions from all accounts are appended in query order; duplicates are not
            // removed.
            foreach (var record in records)
            {
                paAccountRecord accountRecord = record as paAccountRecord;

                if (null != accountRecord)
                {
                    sm_logger.DebugFormat("ControllersUIManager.EnumMachineUsers() - loop:  before call GetAccountDescriptions(oAccountRecord) for folderpath: {0}   name: {1}",
                        accountRecord.sFolderPath, accountRecord.oData.sName);
                    string[] accDescriptions = GetAccountDescriptions(accountRecord);
                    newList.AddRange(accDescriptions);
                }
            }

            sm_logger.Debug("ControllersUIManager.EnumMachineUsers() - before ret.ToArray()");

            // return the list of accounts
            return newList.ToArray();
        }

        /// <summary>
        /// Binds the static builder to the relations provider of the current engine.
        /// </summary>
        private string[] GetAccountDescriptions(paAccountRecord oAccountRecord)
        {
            return ControllersUIManager.GetAccountDescription(oAccountRecord, m_Engine.GetProvider<IRelatedEntitiesProvider>());
        }

        /// <summary>
        /// Given account record and relation provider, return string array of account descriptions per all connected machines (which has processes from this account) to the account on CU tree
        /// Account description format: machineNetBiosName:userDomain\UserName;userSid
        /// </summary>
        public static string[] GetAccountDescription(paAccountRecord oAccountRecord, IRelatedEntitiesProvider relationProvider)
        {
            // Machines are found through the processes related to the account, so an account with
            // no related processes gives an empty array.
            sm_logger.DebugFormat("ControllersUIManager.GetAccountDescriptions - Enter for {0}", oAccountRecord.oData.sName);

            // get all processes running under this user
            var processes = relationProvider
                        .GetRelatedEntities(oAccountRecord, EntityTypeSet.For(eEntityType.Process), RelationTraversalModes.UpAndDown)
                        .Cast<paProcessRecord>().ToList();

            // find all machines with details of this user
            List<paMachineRecord> processMachines = processes.Select(p => p.oMachine).Distinct().ToList();

            // Distinct relies on the machine record's own equality, so two process records for one
            // machine give one machine entry.
            sm_logger.DebugFormat("ControllersUIManager.GetAccountDescriptions processMachines,Count ==  {0}", processMachines.Count);

            List<string> accountDescription = new List<string>();
            // Splits the account name on backslashes; "DOM\bob" gives ["DOM", "bob"] and "bob"
            // gives ["bob"].
            string[] userParts = oAccountRecord.oData.sName.Split('\\');
            // Joined only for the log; an empty or whitespace name logs the placeholder text
            // instead.
            string userPartsStr = string.Join(",", userParts);
            if (string.IsNullOrWhiteSpace(userPartsStr))
            {
                userPartsStr = "N/A (null or empty)";
            }

            sm_logger.DebugFormat("ControllersUIManager.GetAccountDescriptions userParts =  {0}", userPartsStr);

            sm_logger.Debug("ControllersUIManager.GetAccountDescriptions() - before loop on processMachines");

            // loop for each windows machine
            foreach (paRecord record in processMachines)
            {
                // just in case, make sure the record is computer record
                if (record.EntityType == eEntityType.Machine)
                {
                    // The cast holds because the entity type was checked just above.
                    paMachineRecord oMachineRecord = (paMachineRecord)record;
                    // Linux machines get no description for this account.
                    if (!oMachineRecord.IsLinuxMachine)
                    {
                        string uniqueName = null;

                        sm_logger.DebugFormat("ControllersUIManager.GetAccountDescriptions in loop on oMachineRecord  {0}",
                            oMachineRecord.sName);

                        // A name with no backslash still gets the separator, leaving an empty user
                        // part: name "bob" on "PC1" with sid S gives "PC1:bob\;S".
                        if (userParts.Length == 1)
                        {
                            try
                            {
                                sm_logger.Debug("ControllersUIManager.GetAccountDescriptions in loop - special case : userParts.Length == 1  before setting uniqueName");
                                uniqueName = oMachineRecord.NetBios + ":" + userParts[0] + "\\" + ";" + oAccountRecord.oData.sAccountSid;
                            }
                            catch (Exception ex)
                            {
                                sm_logger.ErrorFormat("ControllersUIManager.GetAccountDescriptions in loop - special case : userParts.Length == 1. Exception caught: {0}", ex.ToString());
                                throw;
                            }
                        }
                        else
                        {
                            try
                            {
                                sm_logger.DebugFormat("ControllersUIManager.GetAccountDescriptions in loop userParts.Length == {0}  before setting uniqueName", userParts.Length);
                                // Only the first two parts are used: "DOM\bob" gives
                                // "PC1:DOM\bob;S", and "A\B\C" gives "PC1:A\B;S".
                                uniqueName = oMachineRecord.NetBios + ":" + userParts[0] + "\\" + userParts[1] + ";" + oAccountRecord.oData.sAccountSid;
                            }
                            catch (Exception ex)
                            {
                                sm_logger.ErrorFormat("ControllersUIManager.GetAccountDescriptions in loop userParts.Length == {0}. Exception caught: {1}", userParts.Length, ex.ToString());
                                throw;
                            }
                        }

                        sm_logger.DebugFormat("ControllersUIManager.GetAccountDescriptions in loop - uniqueName = {0}", uniqueName);
                        accountDescription.Add(uniqueName);
                    }
                }
            }

            return accountDescription.ToArray();
        }

        /// <summary>
        /// Forwards an invoked operation to OperationInvoked subscribers, wrapped in event
        /// arguments.
        /// </summary>
        public void OperationInvokedHandler(OperationInvokedInfo info)
		{
			this.FireOperationInvoked(info);
		}

		/// <summary>
		/// Acts on the current view, not on the id's own level. New lists go through the manager
		/// first and are saved only when isSaveNew is set. For existing lists, changes are either
		/// saved or dropped by reloading the persisted copy. None and the user views do nothing.
		/// The finally block clears all changed flags, even after a logged error.
		/// </summary>
		public void ManageChangedList(bool isNewList, bool isSaveNew, bool isSaveChanges, string id)
		{
			try
			{
                switch (CurrentControllersView)
                {
                    case ControllersViewType.None:
                    case ControllersViewType.InstalledSoftwaresUsers:
                        break;
                    case ControllersViewType.Services:
                    case ControllersViewType.RegistryComputers:
                    case ControllersViewType.FileSystemComputers:
                    case ControllersViewType.InstalledSoftwaresComputers:
                        if (isNewList)
                        {
                            ComputersListManager.ManageChangedList(isSaveNew);

                            if (isSaveNew)
                            {
                                SaveList(InstanceListLevel.Computers, id);
                            }
                        }
                        else
                        {
                            if (isSaveChanges)
                            {
                                SaveList(InstanceListLevel.Computers, id);
                            }
                            else
                            {
                                SetList(ComputersListManager.GetCurrentListId(), InstanceListLevel.Computers);
                            }
                        }
                        break;
                    case ControllersViewType.FileSystemShared:
                        if (isNewList)
                        {
                            SharedListManager.ManageChangedList(isSaveNew);

                            if (isSaveNew)
                            {
                                SaveList(InstanceListLevel.Shares, id);
                            }
                        }
                        else
                        {
                            if (isSaveChanges)
                            {
                                SaveList(InstanceListLevel.Shares, id);
                            }
                            else
                            {
                                SetList(SharedListManager.GetCurrentListId(), InstanceListLevel.Shares);
                            }
                        }
                        break;
                }
            }
			catch (System.Exception e)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during save controllers list change.\r\n" + sxEventLog.GetExceptionDescription(e));
			}
			finally
			{
                ComputersListManager.ClearChangedList();
                SharedListManager.ClearChangedList();
                UsersListManager.ClearChangedList();
            }
		}

		/// <summary>
		/// Views other than the shared one, user views included, are checked at the Computers
		/// level. A null collection gives false.
		/// </summary>
		public bool IsListInPersistent(ControllersViewType type)
		{
			InstanceListLevel level = InstanceListLevel.Computers;

			switch (type)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
					level = InstanceListLevel.Computers;
					break;
				case ControllersViewType.FileSystemShared:
					level = InstanceListLevel.Shares;
					break;
			}

		    var listToCheck = this.GetCurrentList(type);

		    return (ControllersLists != null ? ControllersLists.IsListExist(listToCheck, level) : false);
		}

        /// <summary>
        /// Only the computer and shared managers track changes; user views and None always give
        /// false.
        /// </summary>
        public bool IsListChanged(ControllersViewType type)
		{
			bool isChanged = false;

			switch (type)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
					isChanged = ComputersListManager.IsListChanged();
					break;
				case ControllersViewType.FileSystemShared:
					isChanged = SharedListManager.IsListChanged();
					break;
				default:
					isChanged = false;
					break;
			}

			return isChanged;
		}

		/// <summary>
		/// For the Users level no list is looked up, and null is passed on to IsListExist. A null
		/// collection gives false.
		/// </summary>
		public bool IsInPersistent(InstanceListLevel level, string listId)
		{
			InstancesList list = null;
			switch (level)
			{
				case InstanceListLevel.Computers:
					list = ComputersListManager.GetListById(listId);
					break;
				case InstanceListLevel.Shares:
					list = SharedListManager.GetListById(listId);
					break;
			}

			return (ControllersLists != null ? ControllersLists.IsListExist(list, level) : false);
		}

        /// <summary>
        /// User views and None give an empty string rather than null.
        /// </summary>
        public string GetChangedListId(ControllersViewType type)
		{
			switch (type)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
					return ComputersListManager.GetCurrentListId();
                case ControllersViewType.FileSystemShared:
					return SharedListManager.GetCurrentListId();
				default:
					return string.Empty;
			}
		}

		public string GetChangedListName(ControllersViewType type)
		{
			switch (type)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
					return ComputersListManager.GetCurrentListName();
                case ControllersViewType.FileSystemShared:
					return SharedListManager.GetCurrentListName();
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// User views and None are ignored.
		/// </summary>
		public void SetChangedListName(ControllersViewType type, string name)
		{
			switch (type)
			{
				case ControllersViewType.Services:
				case ControllersViewType.RegistryComputers:
				case ControllersViewType.FileSystemComputers:
				case ControllersViewType.InstalledSoftwaresComputers:
					ComputersListManager.SetCurrentListName(name);
					break;
                case ControllersViewType.FileSystemShared:
					SharedListManager.SetCurrentListName(name);
					break;
			}
		}

		/// <summary>
		/// Only raises ListChanged; no list state is changed here.
		/// </summary>
		public void ManageListChanged()
        {
			if (null != this.ListChanged)
			{
				this.ListChanged(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// The set of machines known to be online. It also serves as the lock object for Register
        /// and NotifyMachineUnavailable, so those two calls are serialized with each other.
        /// </summary>
        private paRecordCollection<paMachineRecord> m_machines = new paRecordCollection<paMachineRecord>();

        /// <summary>
        /// A machine already in the set is ignored, so repeated registration keeps one entry.
        /// </summary>
        public void RegisterOnlineMachine(paMachineRecord machine)
        {
            lock (m_machines)
            {
                if (m_machines.Contains(machine))
                {
                    return;
                }

                m_machines.Add(machine);
            }
        }

        /// <summary>
        /// Only a registered machine raises the event, and it is removed first, so a second call
        /// for the same machine does nothing. The event is raised after the lock is released, so
        /// handlers do not run while holding it.
        /// </summary>
        public void NotifyMachineUnavailable(paMachineRecord machine)
        {
            lock (m_machines)
            {
                if (!m_machines.Contains(machine))
                {
                    return;
                }

                m_machines.Remove(machine);
            }

            FireMachineRecordUnavailable(machine);            
        }

        /// <summary>
        /// Nothing is raised for a null machine, or unless both GetMachineUniqueName and
        /// MachineUnavailable have subscribers.
        /// </summary>
        private void FireMachineRecordUnavailable(paMachineRecord machine)
        {
            if (null != machine)
            {
                if (null != this.MachineUnavailable && null != this.GetMachineUniqueName)
                {
                    MachineRecordUnavailableEventArgs args = new MachineRecordUnavailableEventArgs();
                    args.MachineRecord = machine;
                    this.GetMachineUniqueName(this, args);
                    this.MachineUnavailable(this, args);
                }
            }
        }

        public void EvaluateEnable()
        {
            // NOOP. Subscribes for the tree.TreeLoaded to cover this functionality
        }
    }
}
