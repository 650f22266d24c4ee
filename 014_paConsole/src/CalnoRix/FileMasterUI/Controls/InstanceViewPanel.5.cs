/*
 * Routes file-system operations from menu clicks and invoked operations into wizard dialogs for
 * the panel, with the delete-file flow worked out here, and defines the helper types it relies on.
 * DeleteFile builds a request from the panel's retrieved files, list items and selected folder,
 * shows the wizard, and passes the wizard's target and chosen instances to the files engine.
 * FolderTreeNode adds a relative path, a cache flag and a load state to a tree node.
 * SearchResultQueue keeps a linked list sorted by path segments, with a dictionary beside it for
 * duplicate checks, both changed under one lock. The rest are event-args carriers, a request
 * object for folder or file fetches, and a small image-and-label legend control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.FileMasterShared;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Security.Principal;
using CalnoRix.FileMasterUI.Dialogs;
using CalnoRix.UMPrivateCloud.Lib;
using CalnoRix.FileMasterUI.Dialogs.UserControls;
using DevComponents.DotNetBar;
using System.Drawing;
using DevComponents.DotNetBar.Rendering;
using CalnoRix.FileMasterEngine;
using paCommon.Core;
using paClient.Core;
using CalnoRix.General;
using Enumerable = System.Linq.Enumerable;
using File = System.IO.File;
using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Analytic;
using CalnoRix.NTFSPermissions;
using Timer = System.Windows.Forms.Timer;

namespace CalnoRix.FileMasterUI.Controls
{
    public partial class InstanceViewPanel : UserControl, IInstanceViewPanelController
    {
        public enum StopSearchReason
        {
            Ended = 0,
            User = 1,
        }

        /// <summary>
        /// Adapts the engine's folder callback interface to two delegates. Each call is wrapped in
        /// try/catch and only the exception message goes to Trace, so a failing handler never
        /// throws back into the engine.
        /// </summary>
        private class FoldersCallback : IFileSystemFoldersRequestCallback
        {
            /// <summary>
            /// Captured at construction and handed back unchanged when the whole tree has arrived,
            /// so the handler knows which search finished.
            /// </summary>
            private SearchResults _param;
            private Action<GetFoldersResults> _getFoldersResult;
            private Action<SearchResults> _folderTreeOrFilesRetrived;

            public FoldersCallback(SearchResults param, Action<GetFoldersResults> getFoldersResult, Action<SearchResults> folderTreeOrFilesRetrived)
            {
                _param = param;
                _getFoldersResult = getFoldersResult;
                _folderTreeOrFilesRetrived = folderTreeOrFilesRetrived;
            }

            /// <summary>
            /// Forwards partial sub-folder results as they arrive. The stack trace of a handler
            /// exception is lost, because only ex.Message is traced.
            /// </summary>
            public void OnSubFoldersTreeRetrived(GetFoldersResults results)
            {
                try
                {
                    _getFoldersResult.Invoke(results);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
            /// <summary>
            /// The engine passes no data here, so the stored _param is what identifies the
            /// completed request.
            /// </summary>
            public void OnFoldersTreeRetrived()
            {
                try
                {
                    _folderTreeOrFilesRetrived(_param);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        #region On user operation handeling

        /// <summary>
        /// Deleting from the shares view: fromShares is true and advanced is false. DeleteFile
        /// catches its own exceptions, so this async void handler does not surface them.
        /// </summary>
        private async void OnDeleteFileOverSharedFromStripMenuItemClicked(object sender, EventArgs e)
        {
            await DeleteFile(true, false);
        }

        /// <summary>
        /// Returns at once unless IsTesting approves the view type. Only the two file-system view
        /// types are handled, and any other type or unknown code does nothing. Every operation runs
        /// with fromShares false and advanced true, and only DeleteFile is awaited.
        /// </summary>
        public async void OnOperationInvocation(object sender, OperationInvokedEventArgs eventArgs)
        {
            if (IsTesting(eventArgs.Info.ViewType) == false)
            {
                return;
            }

            switch (eventArgs.Info.ViewType)
            {
                case ControllersViewType.FileSystemComputers:
                case ControllersViewType.FileSystemShared:
                    // The integer code is cast to the enum, so a value with no matching case falls
                    // through silently.
                    switch ((FileSystemOperationCode) eventArgs.Info.OperationCode)
                    {
                        case FileSystemOperationCode.RenameFolder:
                            RenameFolder(false, true);
                            break;
                        case FileSystemOperationCode.RenameFile:
                            RenameFile(false, true);
                            break;
                        case FileSystemOperationCode.CopyMoveFolder:
                            CopyMoveFolder(false, true);
                            break;
                        case FileSystemOperationCode.CopyMoveFile:
                            CopyMoveFile(false, true);
                            break;
                        case FileSystemOperationCode.EditFolderAttributes:
                            EditFolderAttributes(false, true);
                            break;
                        case FileSystemOperationCode.EditFilesAttributes:
                            EditFileAttributes(false, true);
                            break;
                        case FileSystemOperationCode.Export:
                            ExportResultsToCSV();
                            break;
                        case FileSystemOperationCode.DeleteFolder:
                            DeleteFolder(false, true);
                            break;
                        case FileSystemOperationCode.DeleteFile:
                            await DeleteFile(false, true);
                            break;
                    }

                    break;
            }
        }

        private async void OnDeleteFileFromStripMenuItemClicked(object sender, EventArgs e)
        {
            await DeleteFile(false, false);
        }

        /// <summary>
        /// Works in three modes. With fromShares, names come from GetSelectedFileNames, the folder
        /// is GetCurrentFolderPath and no tree node is used. In the plain local mode a selected
        /// tree node is required and names are built from the list selection. In advanced mode
        /// names come from GetSelectedFileNames, with the list selection as fallback, and a missing
        /// node is synthesized.
        /// </summary>
        private async Task DeleteFile(bool fromShares, bool advanced)
        {
            try
            {
                using (FilesDashboardActionWizard wizard = new FilesDashboardActionWizard())
                {
                    InitFilesDashbordUCRequest request = new InitFilesDashbordUCRequest();
                    request.Files = _retrivedFiles;
                    request.Items = filesListView1.Items;

                    string filesNames = string.Empty;
                    FolderTreeNode node = null;
                    if (fromShares)
                    {
                        filesNames = GetSelectedFileNames();
                    }
                    else
                    {
                        if (advanced)
                            filesNames = GetSelectedFileNames();

                        // With no FolderTreeNode selected, a non-advanced call ends without
                        // showing anything. An advanced call builds a node whose name and relative
                        // path are both the current folder path.
                        node = foldersTreeView1.SelectedNode as FolderTreeNode;
                        if (node == null)
                        {
                            if (!advanced)
                                return;

                            string path = GetCurrentFolderPath();
                            node = new FolderTreeNode(path, path);
                        }

                        // Fallback that joins the selected items' text with ';'. For a.txt and
                        // b.txt this gives "a.txt;b.txt;", which is trimmed to "a.txt;b.txt". With
                        // nothing selected the method returns before the wizard opens. The shares
                        // path never reaches this check.
                        if (string.IsNullOrEmpty(filesNames))
                        {
                            if (filesListView1.SelectedItems.Count <= 0)
                                return;

                            foreach (ListViewItem item in filesListView1.SelectedItems)
                                filesNames = filesNames + item.Text + ";";

                            filesNames = filesNames.TrimEnd(new char[] { ';' });
                        }
                    }

                    // In the non-shares path node cannot be null here, because every null case
                    // either returned or was replaced above. The relative path is lowercased
                    // before it goes to the wizard.
                    request.FolderPath = fromShares ? GetCurrentFolderPath() : node.RelativaPath.ToLower();
                    request.FilesNames = filesNames;
                    request.FileIconsImageList = filesListView1.SmallImageList;
                    // Uses the non-short-circuit '|', which gives the same result as '||' for two
                    // bools. Checked instances are gathered only for shares or advanced calls, and
                    // the request gets null otherwise.
                    ProviderDescriptor[] checkedInstances = fromShares | advanced ? GetCheckedInstances() : null;
                    request.CheckedInstances = checkedInstances;

                    wizard.InitControl(new ucDeleteFile(), request);
                    // Advanced calls switch the wizard into its advanced mode before it is shown.
                    if (advanced)
                        wizard.AdvencedClickHandler();

                    // Cancelling, or confirming with no instances selected, ends the flow without
                    // calling the engine.
                    if (wizard.ShowDialog(this) != DialogResult.OK)
                        return;

                    if (wizard.SelectedInstances.Length == 0)
                        return;

                    ReportAction(string.Format("Deletes {0}...", wizard.Target));
                    // Replace removes every "Shares\" occurrence, not only a leading one. For
                    // example, "Shares\data\a.txt" becomes "data\a.txt".
                    await _filesEngine.DeleteFileAsync(wizard.Target.Replace("Shares\\", string.Empty), wizard.SelectedInstances);
                }
            }
            catch (Exception ex)
            {
                // Covers wizard construction, dialog and engine failures alike, showing the full
                // recursive exception text to the user.
                MessageBoxEx.Show("Error during Delete File. " + sxDebug.GetRecursiveException(ex), "Error during Delete File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
    }

    /// <summary>
    /// Tree node that carries a relative path, a cache flag and a NodeState. Both constructors
    /// start the node in the Empty state.
    /// </summary>
    public class FolderTreeNode : TreeNode
    {
        #region Fields
        string _relativePath;
        bool _IsCache;
        #endregion
        /// <summary>
        /// Parameterless constructor, which TreeNode.Clone needs when it creates an instance of a
        /// derived node type.
        /// </summary>
        public FolderTreeNode()
        {
            this.State = NodeState.Empty;
        }
        /// <summary>
        /// The name is used both as the displayed text, through base(name), and as the Name key.
        /// </summary>
        public FolderTreeNode(string name, string relativePath):base(name)
        {
            this.State = NodeState.Empty;
            this.RelativaPath = relativePath;
            this.Name = name;
        }

        #region Properties
        public string RelativaPath
        {
            get { return _relativePath; }
            set { _relativePath = value; }
        }

        public bool IsCache
        {
            get { return _IsCache; }
            set { _IsCache = value; }
        }
        public NodeState State { get; set; }

        #endregion
        #region Methods
        /// <summary>
        /// Drops all children, collapses the node and resets it to Empty. It then adds a single
        /// "Loading..." placeholder child, so the node still shows an expand button before its real
        /// children are fetched.
        /// </summary>
        public void ClearCache()
        {
            Nodes.Clear();
            Collapse();
            this.State = NodeState.Empty;
            Nodes.Add("Loading...", "Loading...");
        }
        /// <summary>
        /// Unlike ClearCache, keeps the existing children and only resets the state and collapses.
        /// </summary>
        public void Reset()
        {
            this.State = NodeState.Empty;
            Collapse();
        }
        #endregion

        /// <summary>
        /// base.Clone copies text and children but not this class's fields, so State, RelativaPath
        /// and IsCache are copied explicitly after the cast.
        /// </summary>
        public override object Clone()
        {
            FolderTreeNode f= (FolderTreeNode)base.Clone();
            f.State = this.State;
            f.RelativaPath = this.RelativaPath;
            f.IsCache = this.IsCache;
            return f;
        }
        
    }

    /// <summary>
    /// Ordered, de-duplicating queue of search results keyed by path. Add inserts in Compare order
    /// and Remove always takes the head. Because a longer path with a shared prefix sorts first,
    /// descendants are dequeued before their ancestors.
    /// </summary>
    public class SearchResultQueue
    {
        /// <summary>
        /// Holds the order. The lock on this list also guards m_hashtable.
        /// </summary>
        LinkedList<SearchResults> m_queue = new LinkedList<SearchResults>();

        /// <summary>
        /// Gives a fast duplicate check by path. It must gain and lose entries together with
        /// m_queue.
        /// </summary>
        Dictionary<sxCaseInsensitiveString, SearchResults> m_hashtable = new Dictionary<sxCaseInsensitiveString, SearchResults>();

        public SearchResultQueue()
        {

        }

        /// <summary>
        /// Read without taking the lock.
        /// </summary>
        public int Count
        {
            get { return m_queue.Count;}
        }

        /// <summary>
        /// Walks from the head while the new item sorts after the current node. It inserts before
        /// the first node it does not exceed, or after the tail. A path equal by Compare is dropped
        /// as well as an exact key match. Example: with the queue holding "C:", adding "C:\a" gives
        /// Compare = -1 at the head, so the queue becomes ["C:\a", "C:"].
        /// </summary>
        public void Add(SearchResults item)
        {
            lock (m_queue)
                {
                    if (this.m_hashtable.ContainsKey(item.Path)) return;

                    if (m_queue.Count == 0)
                    {
                        m_queue.AddFirst(item);
                        m_hashtable[item.Path] = item;
                        return;
                    }

                    LinkedListNode<SearchResults> node = m_queue.First;
                    int v = Compare(item.Path, node.Value.Path);
                    while (node.Next != null && v > 0)
                    {
                        node = node.Next;
                        v = Compare(item.Path, node.Value.Path);
                    }

                    if (v == 0) return;

                    if (v < 0)
                        m_queue.AddBefore(node, item);
                    else
                        m_queue.AddAfter(node, item);

                    m_hashtable[item.Path] = item;
                }
        }

        /// <summary>
        /// Returns null on an empty queue. Otherwise it removes the head and its dictionary entry
        /// inside the lock, so another Add can enqueue that path again.
        /// </summary>
        public SearchResults Remove()
        {
            LinkedListNode<SearchResults> l = null;
            lock (m_queue)
            {
                if (m_queue.Count == 0)
                    return null;

                l = m_queue.First;
                m_queue.RemoveFirst();

                m_hashtable.Remove(l.Value.Path);
            }

            if (l != null)
                return l.Value;
            else
                return null;


        }

        public void Clear()
        {
            lock (m_queue)
            {
                m_queue.Clear();
                m_hashtable.Clear();
            }
        }

        /// <summary>
        /// A null or empty path sorts before any non-empty path, and two empty paths compare equal.
        /// Otherwise paths are split on backslashes and compared segment by segment.
        /// </summary>
        private int Compare(string p1, string p2)
        {
            if (string.IsNullOrEmpty(p1) && string.IsNullOrEmpty(p2))
                return 0;

            if (string.IsNullOrEmpty(p1))
                return -1;

            if (string.IsNullOrEmpty(p2))
                return 1;

            string[] f1 = p1.Split(new char[] { '\\' });
            string[] f2 = p2.Split(new char[] { '\\' });
            return Compare(f1, f2);
        }

        /// <summary>
        /// Compares segments case-insensitively up to the shorter length. If one path is a prefix
        /// of the other, c2 = len2 - len1 makes the longer path smaller. For ["C:","a"] against
        /// ["C:"], c2 = 1 - 2 = -1. Dividing by |c2| reduces the result to -1 or 1.
        /// </summary>
        private int Compare(string[] path1, string[] path2)
        {
            int count = Math.Min(path1.Length, path2.Length);

            for (int i = 0; i < count; i++)
            {
                int c = string.Compare(path1[i], path2[i],true);
                if (c != 0)
                    return c;
            }

            int c2 = path2.Length - path1.Length;
            if (c2 == 0)
                return 0;
            return c2 / Math.Abs(c2);

        }
    }

    /// <summary>
    /// This handles whether to allow next search result prefetching
    /// </summary>
    public class HasNextSearchResultEventArgs : EventArgs
    {
        bool _enable;
        public HasNextSearchResultEventArgs(bool enable)
        {
            this.Enable = enable;
        }

        /// <summary>
        /// Gets sets the boolean value
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }
    }

    /// <summary>
    /// This handles the current status of the performed operation
    /// </summary>
    public class OperationStatusEventArgs : EventArgs
    {
        string m_msg;
        public OperationStatusEventArgs(string msg)
        {
            this.Message = msg;
        }

        /// <summary>
        /// The private setter means the message can only be set through the constructor.
        /// </summary>
        public string Message
        {
            get { return m_msg; }
            private set { m_msg = value; }
        }
    }

    /// <summary>
    /// This message is used to inform any executing operation that it has started
    /// </summary>
    public class ActionStartedEventArgs : EventArgs
    {
        string m_msg;
        public ActionStartedEventArgs(string msg)
        {
            this.Message = msg;
        }

        /// <summary>
        /// Unlike OperationStatusEventArgs, the message can be changed after construction.
        /// </summary>
        public string Message
        {
            get { return m_msg; }
            set { m_msg = value; }
        }
    }

    /// <summary>
    /// Carries a folder path together with the cache flag of the node it came from.
    /// </summary>
    public class FolderChangedEventArgs : EventArgs
    {
        string m_path;
        bool m_IsCache;
        public FolderChangedEventArgs(string path, bool isCache)
        {
            this.Path = path;
            this.IsCache = isCache;
        }

        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public bool IsCache
        {
            get
            {
                return m_IsCache;
            }
            set
            {
                m_IsCache = value;
            }
        }
    }

    /// <summary>
    /// This is raised when an operation has completed execution, and provides the 
    /// operation summary to the Actions object.
    /// </summary>
    public class ActionCompletedEventArgs : EventArgs
    {
        SynchronizedDictionary<ProviderDescriptor, ActionResultValue> m_result;
        SynchronizedDictionary<ProviderDescriptor, ActionResultValue> m_result2;
        
        /// <summary>
        /// Starts with two empty dictionaries, so Result1 and Result2 are non-null unless replaced
        /// later. The other constructor stores whatever it is given, including null.
        /// </summary>
        public ActionCompletedEventArgs()
        {
            this.Result1 = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            this.Result2 = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
        }
        public ActionCompletedEventArgs(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result1
            , SynchronizedDictionary<ProviderDescriptor, ActionResultValue> result2)
        {
            this.Result1 = result1;
            this.Result2 = result2;
        }

        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Result1
        {
            get { return m_result; }
            set { m_result = value; }
        }

        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Result2
        {
            get { return m_result2; }
            set { m_result2 = value; }
        }

        /// <summary>
        /// Message, Source and Target are set by no constructor and must be assigned by the caller.
        /// </summary>
        string m_Message;
        string m_source;
        string m_target;
        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public string Source
        {
            get { return m_source; }
            set { m_source= value; }
        }

        public string Target
        {
            get { return m_target; }
            set { m_target = value; }
        }
    }


    public class GetFoldersOrFilesRequestObject
    {
        #region Fields
        EngineFolderInfo m_parent;
        string m_path;
        ProviderDescriptor[] m_engineDescriptors;
        FolderTreeNode _node;
        #endregion
        public GetFoldersOrFilesRequestObject()
        {
            
        }
        #region Constructors
        /// <summary>
        /// Path is the lowercased RelativeFolderPath of the parent's first instance, or empty when
        /// there is no parent or no instances. A drive-style path ending in a backslash has
        /// trailing backslashes trimmed, so "c:\" becomes "c:". A node named "Shares" overrides the
        /// path to "Shares". Any exception in this block, including one from a null node, leaves
        /// Path empty even if the parent supplied one.
        /// </summary>
        public GetFoldersOrFilesRequestObject(EngineFolderInfo parent
            , FolderTreeNode node, ProviderDescriptor[] descriptors)
        {
            this.Parent = parent;
            try
            {
                this.Path = parent == null ? "" : parent.Instances.Count == 0 ? "" : parent.Instances.Values.First().RelativeFolderPath.ToLower();
                if (Path.Contains(":\\"))
                    if (Path.LastIndexOf('\\') == (Path.Length - 1))
                    {
                        this.Path = Path.TrimEnd(new char[] { '\\' });
                    }
                if (node.Name == "Shares")
                    this.Path = "Shares";
            }
            catch
            {
                this.Path = "";
            }
            
            
            this.Descriptors = descriptors;
            this.Node = node;
        }
        #endregion
        #region Properties
        public EngineFolderInfo Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public ProviderDescriptor[] Descriptors
        {
            get { return m_engineDescriptors; }
            set { m_engineDescriptors = value; }
        }

        public FolderTreeNode Node
        {
            get { return _node; }
            set { _node = value; }
        }
        #endregion

    }

    /// <summary>
    /// One legend row, a 16x16 picture followed by an auto-sized label. Description and Image read
    /// and write the child controls directly.
    /// </summary>
    public class LegendItem : System.Windows.Forms.UserControl
    {
        System.ComponentModel.IContainer components;
        Panel panel1;
        Label text;
        PictureBox image;

        public LegendItem()
        {
            InitializeComponent();
        }

        public string Description
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        public Image Image
        {
            set { image.Image = value; }
            get { return image.Image; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both children dock Left. The image, added to the panel last, docks first and takes the
        /// left edge, so the label sits beside it at x = 16.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.text = new System.Windows.Forms.Label();
            this.image = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.image)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.text);
            this.panel1.Controls.Add(this.image);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(252, 16);
            this.panel1.TabIndex = 0;
            // 
            // text
            // 
            this.text.AutoSize = true;
            this.text.Dock = System.Windows.Forms.DockStyle.Left;
            this.text.Location = new System.Drawing.Point(16, 0);
            this.text.Name = "decription";
            this.text.Padding = new System.Windows.Forms.Padding(1, 3, 1, 0);
            this.text.Size = new System.Drawing.Size(37, 16);
            this.text.TabIndex = 1;
            this.text.Text = "label1";
            // 
            // image
            // 
            this.image.Dock = System.Windows.Forms.DockStyle.Left;
            this.image.Location = new System.Drawing.Point(0, 0);
            this.image.Name = "image";
            this.image.Size = new System.Drawing.Size(16, 16);
            this.image.TabIndex = 0;
            this.image.TabStop = false;
            // 
            // LegendItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "LegendItem";
            this.Size = new System.Drawing.Size(252, 16);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.image)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
