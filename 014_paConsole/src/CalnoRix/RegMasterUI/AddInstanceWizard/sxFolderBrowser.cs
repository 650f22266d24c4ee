/*
 * Shows a folder tree of local drives and network shares in a TreeView and fills in folder
 * children lazily as nodes expand. Init adds My Computer, with each logical drive and its
 * top-level folders, and a Network node filled from a ServerEnum of network entries. Each
 * expansion of a node with a non-empty Tag path starts a worker thread that lists that path into
 * an ExpandNodeRequest. OnExpandDone then sends NetworkTreeNode nodes to server enumeration and
 * all other nodes to ExpandLocalNodes. Methods that change the tree first call
 * sxGeneralHelper.QueueSafeInvoke with their own arguments and return when it reports true.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CalnoRix.General;
using System.IO;
using System.Threading;
using DevComponents.DotNetBar;
using System.Collections.Generic;

namespace CalnoRix.RegMasterUI.AddInstanceWizard
{
    /// <summary>
    /// Summary description for sxFolderBrowser.
    /// </summary>
    public class sxFolderBrowser: System.Windows.Forms.UserControl
    {
        #region Inner Classes

        /// <summary>
        /// Carries one expansion from the UI thread to a worker and back: the node, the path to
        /// list, and the child nodes built off-thread that are attached later.
        /// </summary>
        private class ExpandNodeRequest
        {
            public ExpandNodeRequest(string path, TreeNode node)
            {
                // Path is read from the node's Tag; RetriveNodeChildren passes
                // Convert.ToString(node.Tag) as path, so both hold the same value there.
                Path = Convert.ToString(node.Tag);
                Node = node;
                Children = new List<TreeNode>();
            }

            public string Path { get; set; }
            public TreeNode Node { get; set; }
            /// <summary>
            /// Filled only by ExpandNodeAsync with detached nodes that belong to no TreeView until
            /// they are attached.
            /// </summary>
            public List<TreeNode> Children { get; private set; }
        }

        #endregion

        private TreeNode DesktopNode = null;
        private TreeNode TreeNodeMyComputer = null;
        /// <summary>
        /// Reassigned for every entry ExpandNetWork adds, so it ends up holding the last one added.
        /// </summary>
        private TreeNode MyNetworkNode = null;
        private TreeNode EntireNetwork = null;
        private TreeNode NetworkNode = null;
        private TreeNode MyFavoritesNode = null;
        private TreeNode MyDocumentsNode = null;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.TreeView tvwMain;

        /// <summary>
        /// Returns the selected node's Tag, which holds a full path for drive and folder nodes. It
        /// is empty when nothing is selected or the Tag is null, and null when the Tag is not a
        /// string.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                if (tvwMain.SelectedNode == null || tvwMain.SelectedNode.Tag == null)
                {
                    return string.Empty;
                }

                return tvwMain.SelectedNode.Tag as string;
            }
            private set
            { }
        }

        public sxFolderBrowser()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Adds a caller-built root node with one child per entry in dirs, showing the whole entry
        /// as its text. The object array passed to QueueSafeInvoke repeats this method's parameters
        /// in order. A folder that holds ntuser.dat gets image 29, any other gets 12.
        /// </summary>
        public void AddNodeFromOutSide(TreeNode nodeToAdd, string[] dirs)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { nodeToAdd, dirs }))
            {
                return;
            }

            try
            {
                tvwMain.Nodes.Add(nodeToAdd);
                TreeNode trvTmpNode;
                foreach (string drtname in dirs)
                {
                    trvTmpNode = new TreeNode();
                    trvTmpNode.Tag = drtname;
                    trvTmpNode.Text = drtname;
                    if (System.IO.File.Exists(drtname + "\\ntuser.dat"))
                    {
                        trvTmpNode.ImageIndex = 29;
                        trvTmpNode.SelectedImageIndex = 29;
                    }
                    else
                    {
                        trvTmpNode.ImageIndex = 12;
                        trvTmpNode.SelectedImageIndex = 12;
                    }
                    nodeToAdd.Nodes.Add(trvTmpNode);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds My Computer first, then Network. Network runs its ServerEnum enumeration on the
        /// calling thread.
        /// </summary>
        public void Init()
        {
            InitialMyComputer();
            InitialMyNetwork();
        }

        /// <summary>
        /// The special-folder roots expand through the same thread-based path as tree expansion
        /// events.
        /// </summary>
        private void ExpandMyDocuments()
        {
            RetriveNodeChildren(MyDocumentsNode);
        }

        private void ExpandMyFavorites()
        {
            RetriveNodeChildren(MyFavoritesNode);
        }

        /// <summary>
        /// Expanding My Network Needs to get Workgroup List
        /// </summary>
        private void ExpandNetWork()
        {
            //Removing Empty Work Group Node... Its just a dummy...
            if (EntireNetwork.FirstNode.Text == "Network Node")
            {
                // InitialMyNetwork always adds a child named Network Node just before calling
                // this, so that placeholder is removed before the real entries are added.
                EntireNetwork.FirstNode.Remove();
            }
            //This Will Return an Array List of File Shares
            //That is Displayed in network places
            ServerEnum servers =
                new ServerEnum(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK,
                                        ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_NETWORK,
                                        "");

            string status = "";

            foreach (string server in servers)
            {
                status = "";
                // Keeps the text before the first | found from index 1 on; for an entry ABC|xyz
                // that is ABC. An entry with no | past its first character makes IndexOf return
                // -1, and Substring then throws.
                status = server.Substring(0, server.IndexOf("|", 1));
                // The search starts at index 1, so the result is either -1 or at least 1; only
                // entries with no NETWORK from index 1 onward get a node.
                if (server.IndexOf("NETWORK", 1) <= 0)
                {
                    MyNetworkNode = new NetworkTreeNode();
                    MyNetworkNode.Tag = status;
                    MyNetworkNode.Text = status;
                    MyNetworkNode.ImageIndex = 16;
                    MyNetworkNode.SelectedImageIndex = 16;
                    EntireNetwork.Nodes.Add(MyNetworkNode);


                    // This three-dot Loading... child gives the node an expand arrow and is the
                    // marker ExpandNetWorkNodes checks before enumerating servers.
                    TreeNode TreeNodeNULL = new NetworkTreeNode();
                    TreeNodeNULL.Tag = "my netNode";
                    TreeNodeNULL.Text = "Loading...";
                    TreeNodeNULL.ImageIndex = 12;
                    TreeNodeNULL.SelectedImageIndex = 12;
                    MyNetworkNode.Nodes.Add(TreeNodeNULL);
                }
            }
        }

        /// <summary>
        /// Expanding the NetWork Nodes...
        /// </summary>
        /// <param name="node"></param>
        /// <param name="response"></param>
        private void ExpandNetWorkNodes(NetworkTreeNode node, ExpandNodeRequest response)
        {
            // Runs on the worker thread after the Tag path has been listed. Only a non-root node
            // whose first child is still the three-dot placeholder is enumerated, so a node filled
            // once is not enumerated again. The two-dot placeholder used for local folders and by
            // F5 does not match this check.
            if (node.Parent != null && node.FirstNode.Text == "Loading...")
            {
                string selecteditem = node.Text.ToString();
                //This Return an Array List of File Shares
                //That is Displayed in network places
                ServerEnum servers =
                    new ServerEnum(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK,
                                            ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_SERVER,
                                            selecteditem);
                // The node's text is passed to ServerEnum as the name to enumerate beneath.
                InsertExpandedNetWorkNodes(node, response, servers);
            }
        }

        /// <summary>
        /// Puts the enumerated entries under node, or uses the folder listing in response when the
        /// enumeration returned nothing. Entries without a -share suffix become server nodes. Each
        /// suffixed entry that contains a server's Tag becomes a share node under that server.
        /// </summary>
        private void InsertExpandedNetWorkNodes(NetworkTreeNode node, ExpandNodeRequest response, ServerEnum servers2)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { node, response, servers2 }))
            {
                return;
            }

            // Drops the Loading... placeholder that ExpandNetWorkNodes checked.
            node.FirstNode.Remove();

            string status = "";
            foreach (string server in servers2)
            {
                status = "";
                // Entries shorter than six characters cannot carry the suffix and are treated as
                // servers.
                if (server.Length < 6 || string.Compare(server.Substring(server.Length - 6, 6), "-share") != 0)
                {
                    status = server;
                    NetworkTreeNode NetWorkNode;
                    NetWorkNode = new NetworkTreeNode();
                    NetWorkNode.Tag = status;
                    // Text drops the first two characters: for \\SRV the text is SRV, while Tag
                    // keeps \\SRV.
                    NetWorkNode.Text = status.Substring(2);
                    NetWorkNode.ImageIndex = 12;
                    NetWorkNode.SelectedImageIndex = 12;
                    node.Nodes.Add(NetWorkNode);

                    // Scans the whole list again for each server, matching shares by Contains and
                    // not by position, so a share whose text contains two server names is added
                    // under both.
                    foreach (string server3 in servers2)
                    {
                        if (server3.Length > 6 && string.Compare(server3.Substring(server3.Length - 6, 6), "-share") == 0 && status.Length <= server3.Length && server3.Contains(status))
                        {
                            try
                            {
                                NetworkTreeNode childNode;
                                childNode = new NetworkTreeNode();
                                // Worked example: status \\SRV (5 chars) and share
                                // \\SRV\docs-share (16 chars) give Tag \\SRV\docs and Text
                                // Substring(6, 4) = docs.
                                childNode.Tag = (server3.Substring(0, server3.Length - 6));
                                childNode.Text = server3.Substring(status.Length + 1, server3.Length - status.Length - 7);
                                childNode.ImageIndex = 28;
                                childNode.SelectedImageIndex = 28;

                                NetWorkNode.Nodes.Add(childNode);

                                // The three-dot placeholder sends the share node's own expansion
                                // back through ExpandNetWorkNodes.
                                TreeNode TreeNodeNULL = new TreeNode();
                                TreeNodeNULL.Tag = "my netNode";
                                TreeNodeNULL.Text = "Loading...";
                                TreeNodeNULL.ImageIndex = 12;
                                TreeNodeNULL.SelectedImageIndex = 12;
                                childNode.Nodes.Add(TreeNodeNULL);
                            }
                            catch (System.Exception exc)
                            {
                                throw (exc);
                            }
                        }
                    }
                }
            }
            // With no entries, the node gets the folders that ExpandNodeAsync read from its Tag
            // path; this is how a share node shows its directories.
            if (servers2.Count == 0)
            {
                try
                {
                    node.Nodes.Clear();
                    foreach (TreeNode tnTmp in response.Children)
                    {
                        node.Nodes.Add(tnTmp);
                    }
                }
                catch (System.Exception exc)
                {
                    throw (exc);
                }
            }
        }

        /// <summary>
        /// Adds a root whose Tag is the Personal special folder path; its children come through the
        /// normal expansion path.
        /// </summary>
        private void InitialMyDocuments()
        {
            MyDocumentsNode = new TreeNode();
            MyDocumentsNode.Tag = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            MyDocumentsNode.Text = "My Documents";
            MyDocumentsNode.ImageIndex = 9;
            MyDocumentsNode.SelectedImageIndex = 9;
            tvwMain.Nodes.Add(MyDocumentsNode);
        }

        private void InitialMyFavorites()
        {
            MyFavoritesNode = new TreeNode();
            MyFavoritesNode.Tag = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
            MyFavoritesNode.Text = "My Favorites";
            MyFavoritesNode.ImageIndex = 26;
            MyFavoritesNode.SelectedImageIndex = 26;
            tvwMain.Nodes.Add(MyFavoritesNode);
        }

        /// <summary>
        /// Adds the Network root with a Network Node placeholder, then fills it at once through
        /// ExpandNetWork, which removes that placeholder.
        /// </summary>
        private void InitialMyNetwork()
        {
            EntireNetwork = new NetworkTreeNode();
            EntireNetwork.Tag = "Entire Network";
            EntireNetwork.Text = "Network";
            EntireNetwork.ImageIndex = 14;
            EntireNetwork.SelectedImageIndex = 14;
            tvwMain.Nodes.Add(EntireNetwork);
            NetworkNode = new NetworkTreeNode();
            NetworkNode.Tag = "Network Node";
            NetworkNode.Text = "Network Node";
            NetworkNode.ImageIndex = 15;
            NetworkNode.SelectedImageIndex = 15;
            EntireNetwork.Nodes.Add(NetworkNode);
            EntireNetwork.EnsureVisible();
            //This Method Used to Get Work Group Files...
            ExpandNetWork();
        }

        private void ExpandDesktop()
        {
            RetriveNodeChildren(DesktopNode);
        }

        private void InitialDesktop()
        {
            DesktopNode = new TreeNode();
            DesktopNode.Tag = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            DesktopNode.Text = "Desktop";
            DesktopNode.ImageIndex = 10;
            DesktopNode.SelectedImageIndex = 10;
            tvwMain.Nodes.Add(DesktopNode);
        }

        private void InitialMyComputer()
        {
            TreeNodeMyComputer = new TreeNode();
            TreeNodeMyComputer.Tag = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            TreeNodeMyComputer.Text = "My Computer";
            TreeNodeMyComputer.ImageIndex = 12;
            TreeNodeMyComputer.SelectedImageIndex = 12;
            tvwMain.Nodes.Add(TreeNodeMyComputer);
            ExploreMyComputer();
        }

        /// <summary>
        /// Lists each logical drive under My Computer with its first-level folders, read
        /// synchronously. GetNodeCount(true) counts all descendants, so once drives are present a
        /// later call only expands the node.
        /// </summary>
        private void ExploreMyComputer()
        {
            string[] savDrive = Environment.GetLogicalDrives();

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            if (TreeNodeMyComputer.GetNodeCount(true) < 2)
            {
                TreeNode trvTmpNode;

                foreach (string drtname in savDrive)
                {
                    trvTmpNode = new TreeNode();
                    trvTmpNode.Tag = drtname;
                    trvTmpNode.Text = drtname;
                    // Drive type codes 2 to 5 each pick their own image; any other code falls back
                    // to the image used for 3.
                    switch (Win32.GetDriveType(drtname))
                    {
                        case 2:
                            trvTmpNode.ImageIndex = 17;
                            trvTmpNode.SelectedImageIndex = 17;
                            break;
                        case 3:
                            trvTmpNode.ImageIndex = 0;
                            trvTmpNode.SelectedImageIndex = 0;
                            break;
                        case 4:
                            trvTmpNode.ImageIndex = 8;
                            trvTmpNode.SelectedImageIndex = 8;
                            break;
                        case 5:
                            trvTmpNode.ImageIndex = 7;
                            trvTmpNode.SelectedImageIndex = 7;
                            break;
                        default:
                            trvTmpNode.ImageIndex = 0;
                            trvTmpNode.SelectedImageIndex = 0;
                            break;

                    }

                    TreeNodeMyComputer.Nodes.Add(trvTmpNode);
                    try
                    {
                        // Drives for which Directory.Exists is false are listed without folder
                        // children.
                        if (Directory.Exists(drtname))
                        {
                            string[] dirs = Directory.GetDirectories(drtname);
                            TreeNode trvTmpNode1;
                            foreach (string dirname in dirs)
                            {
                                trvTmpNode1 = new TreeNode();
                                trvTmpNode1.Tag = dirname;
                                // Text is the part after the last backslash; for C:\Windows that
                                // is Windows.
                                trvTmpNode1.Text = dirname.Substring(dirname.LastIndexOf("\\") + 1);
                                trvTmpNode1.ImageIndex = 1;
                                trvTmpNode.Nodes.Add(trvTmpNode1);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one drive shows a message box, and the loop moves on to the
                        // next drive.
                        string error = "Error while Filling the Explorer: " + sxDebug.GetRecursiveException(ex);
                        MessageBoxEx.Show(error, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            TreeNodeMyComputer.Expand();
        }

        /// <summary>
        /// Synchronously adds one child per subfolder of the node's Tag path, sorted. When the
        /// folder count equals the current child count it returns unchanged; otherwise it appends
        /// without clearing the existing children.
        /// </summary>
        private void AddNodeToMainTree(TreeNode parentNode)
        {
            string[] dirs = System.IO.Directory.GetDirectories(parentNode.Tag.ToString());
            Array.Sort(dirs);

            if (dirs.Length == parentNode.Nodes.Count)
            {
                return;
            }

            for (int i = 0; i < dirs.Length; i++)
            {
                TreeNode trvTmpNode1 = new TreeNode();
                trvTmpNode1.Tag = dirs[i];
                trvTmpNode1.Text = dirs[i].Substring(dirs[i].LastIndexOf("\\") + 1);
                if (System.IO.File.Exists(dirs[i] + "\\ntuser.dat"))
                {
                    trvTmpNode1.ImageIndex = 29;
                    trvTmpNode1.SelectedImageIndex = 29;
                }
                else
                {
                    trvTmpNode1.ImageIndex = 1;
                }
                parentNode.Nodes.Add(trvTmpNode1);
            }
        }

        /// <summary>
        /// True only when the node's text equals one of five fixed labels under a case-sensitive
        /// string.Compare.
        /// </summary>
        private bool IsKnownNode(TreeViewEventArgs e)
        {
            bool known = false;

            if (string.Compare(e.Node.Text, "Desktop") == 0 || string.Compare(e.Node.Text, "My Computer") == 0 ||
                string.Compare(e.Node.Text, "My Network Places") == 0 || string.Compare(e.Node.Text, "Entire Network") == 0
                || string.Compare(e.Node.Text, "Microsoft Windows Network") == 0)
            {
                known = true;
            }

            return known;
        }

        /// <summary>
        /// Nodes whose Tag converts to null or empty are left as they are. Every other call starts
        /// a new thread that lists the path and then calls OnExpandDone.
        /// </summary>
        private void RetriveNodeChildren(TreeNode node)
        {
            string path = Convert.ToString(node.Tag);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            ExpandNodeRequest request = new ExpandNodeRequest(path, node);
            new Thread(ExpandNodeAsync).Start(request);
        }

        /// <summary>
        /// For local nodes, every expansion rereads the folder, so re-expanding replaces the node's
        /// children together with any expanded subtrees under them.
        /// </summary>
        private void tvwMain_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            RetriveNodeChildren(e.Node);
        }

        /// <summary>
        /// Still on the worker thread. Network nodes go to ExpandNetWorkNodes, which may enumerate
        /// servers before it marshals; all other nodes go straight to ExpandLocalNodes.
        /// </summary>
        private void OnExpandDone(ExpandNodeRequest response)
        {
            if (response.Node is NetworkTreeNode)
            {
                ExpandNetWorkNodes(response.Node as NetworkTreeNode, response);
            }
            else
            {
                ExpandLocalNodes(response);
            }
        }

        /// <summary>
        /// Replaces the node's children, placeholder included, with the nodes built by
        /// ExpandNodeAsync; an empty list leaves the node with no children.
        /// </summary>
        private void ExpandLocalNodes(ExpandNodeRequest response)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { response }))
            {
                return;
            }

            try
            {
                response.Node.Nodes.Clear();
                foreach (TreeNode tnTmp in response.Children)
                {
                    response.Node.Nodes.Add(tnTmp);
                }
            }
            catch (System.Exception exc)
            {
                throw (exc);
            }
        }

        /// <summary>
        /// Worker-thread body that builds one detached child per subfolder, each with a two-dot
        /// Loading.. placeholder so it shows an expand arrow. A listing error leaves Children
        /// holding whatever was built before it; a denied access also marks the node's text.
        /// OnExpandDone runs after any caught exception as well.
        /// </summary>
        private void ExpandNodeAsync(object state)
        {
            ExpandNodeRequest request = state as ExpandNodeRequest;
            if (request != null)
            {
                try
                {
                    string[] dirs = Directory.GetDirectories(request.Path);
                    // Sorting the full paths orders siblings by name, since they share the same
                    // parent prefix.
                    Array.Sort(dirs);

                    for (int i = 0; i < dirs.Length; i++)
                    {
                        TreeNode trvTmpNode1 = new TreeNode();
                        trvTmpNode1.Tag = dirs[i];
                        trvTmpNode1.Text = dirs[i].Substring(dirs[i].LastIndexOf("\\") + 1);
                        var temporaryNode = new TreeNode()
                                                {
                                                    Text = "Loading..",
                                                    ImageIndex = 1,
                                                    SelectedImageIndex = 1
                                                };
                        trvTmpNode1.Nodes.Add(temporaryNode);
                        if (File.Exists(dirs[i] + "\\ntuser.dat"))
                        {
                            trvTmpNode1.ImageIndex = 29;
                            trvTmpNode1.SelectedImageIndex = 29;
                        }
                        else
                        {
                            trvTmpNode1.ImageIndex = 1;
                        }

                        request.Children.Add(trvTmpNode1);
                    }
                }
                catch (ArgumentNullException)
                {
                }
                catch (PathTooLongException)
                {
                    // Shown directly from the worker thread, without going through
                    // QueueSafeInvoke.
                    MessageBoxEx.Show("Path Too Long!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (UnauthorizedAccessException)
                {
                    AddUnauthorizedToNode(request);
                }
                catch (DirectoryNotFoundException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (IOException)
                {
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc.Message);
                }
            }

            OnExpandDone(request);
        }

        /// <summary>
        /// Appends (Unauthorized Access) to the node text; every denied expansion appends it again.
        /// </summary>
        private void AddUnauthorizedToNode(ExpandNodeRequest request)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { request }))
            {
                return;
            }

            request.Node.Text += "(Unauthorized Access)";
        }

        /// <summary>
        /// F5 refreshes the selected node: its children are replaced by a two-dot placeholder and
        /// then reloaded as in an expansion.
        /// </summary>
        private void tvwMain_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5 && tvwMain.SelectedNode != null)
            {
                TreeNode trvTmpNode = tvwMain.SelectedNode;
                trvTmpNode.Nodes.Clear();
                var temporaryNode = new TreeNode()
                                        {
                                            Text = "Loading..",
                                            ImageIndex = 1,
                                            SelectedImageIndex = 1
                                        };
                trvTmpNode.Nodes.Add(temporaryNode);
                RetriveNodeChildren(trvTmpNode);
            }
        }

        /// <summary>
        /// Handlers are attached straight to tvwMain, so they receive the TreeView as sender.
        /// </summary>
        public event TreeViewCancelEventHandler BeforeSelect
        {
            add { tvwMain.BeforeSelect += value; }
            remove { tvwMain.BeforeSelect -= value; }
        }

        public event TreeViewEventHandler AfterSelect
        {
            add { tvwMain.AfterSelect += value; }
            remove { tvwMain.AfterSelect -= value; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. The image indexes used in this control are positions in imageList1,
        /// which is loaded from the resource stream. Only KeyUp and AfterExpand are wired to this
        /// control's handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sxFolderBrowser));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tvwMain = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "shell32_4.ico");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "imageres_30.ico");
            this.imageList1.Images.SetKeyName(8, "imageres_33.ico");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "");
            this.imageList1.Images.SetKeyName(12, "shell32_16.ico");
            this.imageList1.Images.SetKeyName(13, "");
            this.imageList1.Images.SetKeyName(14, "shell32_18.ico");
            this.imageList1.Images.SetKeyName(15, "");
            this.imageList1.Images.SetKeyName(16, "imageres_152.ico");
            this.imageList1.Images.SetKeyName(17, "");
            this.imageList1.Images.SetKeyName(18, "");
            this.imageList1.Images.SetKeyName(19, "");
            this.imageList1.Images.SetKeyName(20, "");
            this.imageList1.Images.SetKeyName(21, "");
            this.imageList1.Images.SetKeyName(22, "");
            this.imageList1.Images.SetKeyName(23, "");
            this.imageList1.Images.SetKeyName(24, "");
            this.imageList1.Images.SetKeyName(25, "");
            this.imageList1.Images.SetKeyName(26, "");
            this.imageList1.Images.SetKeyName(27, "");
            this.imageList1.Images.SetKeyName(28, "shell32_175.ico");
            this.imageList1.Images.SetKeyName(29, "usercpl_1.ico");
            this.imageList1.Images.SetKeyName(30, "User3D.png");
            // 
            // tvwMain
            // 
            this.tvwMain.AllowDrop = true;
            this.tvwMain.BackColor = System.Drawing.Color.White;
            this.tvwMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvwMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvwMain.ImageIndex = 0;
            this.tvwMain.ImageList = this.imageList1;
            this.tvwMain.Location = new System.Drawing.Point(0, 0);
            this.tvwMain.Name = "tvwMain";
            this.tvwMain.SelectedImageIndex = 2;
            this.tvwMain.Size = new System.Drawing.Size(286, 361);
            this.tvwMain.TabIndex = 73;
            this.tvwMain.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvwMain_KeyUp);
            this.tvwMain.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvwMain_AfterExpand);
            // 
            // sxFolderBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.tvwMain);
            this.Name = "sxFolderBrowser";
            this.Size = new System.Drawing.Size(286, 361);
            this.ResumeLayout(false);

        }
    }
}
