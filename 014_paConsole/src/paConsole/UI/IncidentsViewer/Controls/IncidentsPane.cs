/*
 * Hosts an ucIncidentsView inside a user control. The view is created on first use and torn down
 * once its cache unload completes. Toolbar incident operations, repository-tree selections and
 * moniker requests are routed to it. Init must run before the other members, because it stores the
 * engine, hooks the toolbar and gets the Linux records handler; SetIncidentsRepository hooks the
 * tree. ShowIncidents and Unload flip _viewEnabled under _lockObj, and the view's unload-complete
 * event disposes the view only if it was not re-enabled in the meantime. A moniker that arrives
 * before the view's cache is initialized is held until the cache load completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.MonikerService;
using CalnoRix.General;
using paConsole.UI.Incidents;
using CalnoRix.Controls;
using System.Linq;

namespace paConsole.UI.IncidentsViewer.Controls
{
    public class IncidentsPane : UserControl, IMonikerService, IIncidentView
    {
        #region Private Fields

        /// <summary>
        /// One logger shared by all panes, named after the declaring type.
        /// </summary>
        private static readonly ILog _logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private paConsoleEngine _oEngine;

        private ZalriVioUIManager _oUIManager;

        /// <summary>
        /// True from a successful BuildIncidentsView until DisposeView removes the view; tree
        /// selections are ignored while it is false.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Set by ShowIncidents and cleared by Unload; DisposeView tears the view down only while
        /// this is false, so calling ShowIncidents between Unload and the unload-complete event
        /// keeps the existing view.
        /// </summary>
        private bool _viewEnabled;

        private ILinuxRecordsHandler _linuxRecordHandler;
        private ucIncidentsView _incidentsView;
        private ucIncidentsRepository _incidentsTree;
        private IContainer components;
        /// <summary>
        /// Guards _loaded, _viewEnabled and the creation and disposal of _incidentsView.
        /// </summary>
        private object _lockObj = new object();
        #endregion

        #region Class Methods

        public IncidentsPane()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IncidentsPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "IncidentsPane";
            this.Size = new System.Drawing.Size(657, 380);
            this.ResumeLayout(false);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Expects engine.UIManager to be a ZalriVioUIManager; its toolbar incident operations are
        /// subscribed so toolbar clicks reach the view.
        /// </summary>
        public void Init(paConsoleEngine engine)
        {
            _oEngine = engine;
            _oUIManager = engine.UIManager as ZalriVioUIManager;

            var incidentsOperationsManager = _oUIManager.ToolBarOperations;
            incidentsOperationsManager.IncidentsOperations.OperationInvoked +=
                toolBarOperations_ToolBarOperationInvoked;

            _linuxRecordHandler = _oEngine.GetProvider<ILinuxRecordsHandler>();
        }

        /// <summary>
        /// Keeps the tree so selection handling can read the full current selection, not just the
        /// nodes carried in the event.
        /// </summary>
        public void SetIncidentsRepository(ucIncidentsRepository tree)
        {
            _incidentsTree = tree;
            tree.SelectionChanged += TreeOnSelectionChanged;
        }

        /// <summary>
        /// Maps each toolbar operation to one view call; operation types not listed are ignored.
        /// Any exception, including one thrown because the view has not been built yet, is shown in
        /// a message box with the recursive exception text.
        /// </summary>
        private void toolBarOperations_ToolBarOperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarIncidentsOperations> e)
        {
            try
            {
                switch (e.OperationInfo.OperationType)
                {
                    case eToolBarIncidentsOperations.Summary:
                        _incidentsView.ShowSummary();
                        break;
                    case eToolBarIncidentsOperations.Refresh:
                        _incidentsView.RefreshView();
                        break;
                    case eToolBarIncidentsOperations.Delete:
                        _incidentsView.DeleteIncidents();
                        break;
                    case eToolBarIncidentsOperations.GroupBy:
                        // The GroupBy request travels in the operation's Tag; a Tag of another
                        // type becomes null here.
                        var request = e.OperationInfo.Tag as ChangeGroupFilterRequest;
                        _incidentsView.ChangeGroupFilter(request);
                        break;
                    case eToolBarIncidentsOperations.ExportToExcel:
                        _incidentsView.ExportToExcel();
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error during perform incidents operation." + "\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }



        private void TreeOnSelectionChanged(object sender, SelectedTreeNodesChangedEventArgs treeViewBySelectedNodesChangedEventArgs)
        {
            try
            {
                // Nothing happens until the view is built and the public configuration is loaded,
                // or when the event carries no nodes.
                if (!_loaded)
                    return;
                if (!_oEngine.PublicConfiguration.IsPublicConfigurationLoaded)
                    return;
                if (treeViewBySelectedNodesChangedEventArgs.Nodes.Count == 0)
                    return;
                // Both maps go from guid to display name, so a computer reached through several
                // selected folders appears only once.
                Dictionary<Guid, string> computersInSelect = new Dictionary<Guid, string>();

                Dictionary<Guid, string> foldersInSelect = new Dictionary<Guid, string>();
                // Every selected node in the tree is gathered; the event's own nodes only decide
                // the item type and id below.
                foreach (var repositoryRecord in _incidentsTree.GetSelectedNodes())
                {
                    AddRecord(repositoryRecord, computersInSelect, foldersInSelect);
                }

                // The last node in the event decides the request: a folder or Linux DC folder
                // gives Folder, anything else gives Computer. For example, selecting a machine and
                // then a folder sends Folder with that folder's Identity.
                var last = treeViewBySelectedNodesChangedEventArgs.Nodes.Last().Tag as paRepositoryRecord;
                var request = new SelectTreeItemRequest()
                {
                    TreeItemType = last.EntityType == eEntityType.Folder || last.EntityType == eEntityType.LinuxDCFolder ? eTreeItemType.Folder : eTreeItemType.Computer,
                    TreeItemId = last.Identity,
                    ComputersInSelect = computersInSelect,
                    FoldersInSelect = foldersInSelect
                };

                _incidentsView.SelectTreeItemChanged(request);
            }
            catch (Exception e)
            {
                _logger.Error("Error during select node changed on incidents view.",e);
                MessageBox.Show("Error during change node selection." );
            }
        }

        /// <summary>
        /// Sorts one record into the computer or folder map. Linux DC connections and containers
        /// are tested before the machine and folder checks, so they always take the Linux path. A
        /// folder is added and then recursed into, so a folder holding a subfolder with two
        /// machines adds both folders and both machines. Any other record type is counted as a
        /// computer.
        /// </summary>
        private void AddRecord(paRepositoryRecord record, Dictionary<Guid, string> computersInSelect, Dictionary<Guid, string> foldersInSelect)
        {
            if (record == null)
                return;

            var ldcConn = record as paLinuxDCConnection;
            if (ldcConn != null)
            {
                AddLinuxConnection(ldcConn, computersInSelect, foldersInSelect);
                return;
            }

            var ldcContainer = record as paLinuxDCContainer;
            if (ldcContainer != null)
            {
                AddLinuxConnection(ldcContainer, computersInSelect, foldersInSelect);
                return;
            }

            if (record is paMachineRecord)
            {
                computersInSelect[record.oGuid] = record.sName;
                return;
            }

            if (record is paFolderRecord)
            {
                foldersInSelect[record.oGuid] = record.sName;

                foreach (var child in (record as paFolderRecord).Children.Values)
                {
                    AddRecord(child, computersInSelect, foldersInSelect);
                }

                return;
            }

            if (record != null)
            {
                computersInSelect[record.oGuid] = record.sName;
            }
        }


        /// <summary>
        /// Adds the connection itself as a folder, then asks the Linux handler for that
        /// connection's computers. Each computer is added only if the configuration manager has a
        /// Machine tree item for it, and it is stored under the name from that item. A malformed
        /// ObjectGuid string makes the Guid constructor throw, and that exception ends the whole
        /// selection update in the caller's catch.
        /// </summary>
        private void AddLinuxConnection(paLinuxDCConnection obj, Dictionary<Guid, string> computersInSelect, Dictionary<Guid, string> foldersInSelect)
        {
            if (obj != null)
                foldersInSelect[obj.oGuid] = obj.sName;
            if (obj != null)
            {
                var linuxComputers = _linuxRecordHandler.GetLDCLinuxComputers(obj.ObjectGuid);

                if (linuxComputers != null)
                    foreach (var computer in linuxComputers)
                    {
                        var computerId = new Guid(computer.ObjectGuid);
                        var dbItem = _oEngine.ConfigurationManager.GetTreeItem(computer.ObjectGuid, EntityTypes.Machine);
                        if (dbItem != null)
                        {
                            computersInSelect[computerId] = dbItem.sName;
                        }
                    }
            }
        }

        /// <summary>
        /// Adds the container as a folder, then each child. Children that are not connections
        /// arrive as null and are skipped by the null checks in the connection overload.
        /// </summary>
        private void AddLinuxConnection(paLinuxDCContainer paLinuxDCContainer, Dictionary<Guid, string> computersInSelect, Dictionary<Guid, string> foldersInSelect)
        {
            if (paLinuxDCContainer != null)
                foldersInSelect[paLinuxDCContainer.oGuid] = paLinuxDCContainer.sName;
            foreach (KeyValuePair<string, paRepositoryRecord> keyValuePair in paLinuxDCContainer.Children)
            {
                var connection = keyValuePair.Value as paLinuxDCConnection;
                AddLinuxConnection(connection, computersInSelect, foldersInSelect);
            }
        }


        /// <summary>
        /// Builds and initializes the view inside the lock only when none is loaded.
        /// StartIncidentViewer runs outside the lock on every call, including when the view already
        /// exists.
        /// </summary>
        public void ShowIncidents()
        {
            lock (_lockObj)
            {
                _viewEnabled = true;
                if (!_loaded)
                {
                    _incidentsView = BuildIncidentsView();
                    _incidentsView.Init(_oEngine);
                }
            }

            _incidentsView.StartIncidentViewer();
        }

        /// <summary>
        /// Creates the view, docks it to fill the pane, subscribes to its connectivity,
        /// unload-complete and cache-loaded events, and adds it to Controls. Errors are logged and
        /// rethrown, so ShowIncidents fails and _loaded stays false.
        /// </summary>
        private ucIncidentsView BuildIncidentsView()
        {
            try
            {
                var view = new ucIncidentsView();
                view = new ucIncidentsView();
                this.SuspendLayout();
                // 
                // ucIncidentsView1
                // 
                view.Dock = DockStyle.Fill;
                view.Location = new System.Drawing.Point(0, 0);
                view.Name = "ucIncidentsView1";
                view.Size = new System.Drawing.Size(657, 380);
                view.TabIndex = 0;
                view.OnConnectivityToServerChanged += View_OnConnectivityToServerChanged;
                view.OnCacheUnloadComplete += View_OnCacheUnloadComplete;
                view.CacheLoadCompleted += View_CacheLoadCompleted;
                // 
                // IncidentsPane
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(view);
                this.Name = "IncidentsPane";
                this.Size = new System.Drawing.Size(657, 380);
                this.ResumeLayout(false);
                // Runs inside ShowIncidents' lock, marking the view as present for tree selection
                // handling, Unload and DisposeView.
                _loaded = true;
                return view;
            }
            catch (Exception e)
            {
                _logger.Error("Error during build incidents view.",e);
                throw;
            }
          
        }

        /// <summary>
        /// Moniker waiting for the view's cache to finish loading; null when nothing is pending.
        /// </summary>
        private string _monikeryForFilter;

        /// <summary>
        /// Applies a pending moniker once the cache has loaded and clears it, so each moniker is
        /// applied once.
        /// </summary>
        private void View_CacheLoadCompleted(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_monikeryForFilter))
            {
                _incidentsView.SetMonikerFilter(_monikeryForFilter);
                _monikeryForFilter = null;
            }
        }

        private void View_OnCacheUnloadComplete(object sender, EventArgs e)
        {
            // When sxGeneralHelper.QueueSafeInvoke returns true the handler stops here; otherwise
            // it goes on to dispose the view.
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
            {
                return;
            }
            DisposeView();
        }

        /// <summary>
        /// Proceeds only if a view exists and no ShowIncidents has re-enabled it since Unload. The
        /// view is unsubscribed from the unload and connectivity events, disposed and removed from
        /// Controls, and _loaded is reset so the next ShowIncidents builds a fresh view. Exceptions
        /// are only logged; if one occurs before the reset, _loaded stays true.
        /// </summary>
        private void DisposeView()
        {
            lock (_lockObj)
            {
                if (_loaded && !_viewEnabled)
                {
                    try
                    {
                        SuspendLayout();
                        _incidentsView.OnCacheUnloadComplete -= View_OnCacheUnloadComplete;
                        _incidentsView.OnConnectivityToServerChanged -= View_OnConnectivityToServerChanged;
                        _incidentsView.Dispose();
                        Controls.Remove(_incidentsView);
                        _incidentsView = null;
                        ResumeLayout(false);
                        _loaded = false;
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Error during dispose incidents view.", e);
                    }
                }
            }
        }

        /// <summary>
        /// The view's connectivity changes are raised again here with this pane as sender.
        /// </summary>
        public event EventHandler<ConnectivityToServerChangedEventArgs> OnConnectivityToServerChanged;

        /// <summary>
        /// Clears _viewEnabled before asking the view for a delayed unload, so that the later
        /// unload-complete event lets DisposeView proceed. The flag is passed straight to
        /// DelayedUnload; when no view is loaded, only the flag changes.
        /// </summary>
        public void Unload(bool imidiateUnload)
        {
            lock (_lockObj)
            {
                _viewEnabled = false;
                if (_loaded)
                {
                    _incidentsView.DelayedUnload(imidiateUnload);
                }
            }
        }

        private void View_OnConnectivityToServerChanged(object sender, ConnectivityToServerChangedEventArgs e)
        {
            OnConnectivityToServerChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The request argument is turned into a string. If the view's cache is already
        /// initialized, the filter is applied now and any pending moniker is dropped. Otherwise the
        /// moniker is stored, replacing any earlier one, until View_CacheLoadCompleted applies it.
        /// </summary>
        public void InvokeMonikerOperation(MonikerServiceRequest request)
        {
            var moniker =  Convert.ToString(request.Argument);
            if (_incidentsView.IsInitializeCache)
            {
                _incidentsView.SetMonikerFilter(moniker);
                _monikeryForFilter = null;
            }
            else
            {
                _monikeryForFilter = moniker;
            }
        }
        #endregion
    }
}
