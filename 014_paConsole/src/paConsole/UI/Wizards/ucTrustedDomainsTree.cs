/*
 * Shows DNS domain names as a tree in which each name is nested beneath a listed name it ends with
 * after a dot, and lets callers select a domain by name. Init clears the tree and calls Fill,
 * which gathers names from the directory cache and sorts them by label count, then nests them with
 * the recursive BuildTree. ShowAllTrustedDomains and ExcludeNotTrustedADConnections must be set
 * before Init to affect which names appear. SelectDomain finds a node through FindNode, and
 * selection changes reach subscribers through the inner tree view's AfterSelect event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using paConsole.UI.Operations;
using CalnoRix.DS;

namespace paConsole.UI.Wizards
{
    public class ucTrustedDomainsTree:System.Windows.Forms.UserControl
	{
        /// <summary>
        /// When false, GetTrustedDomainNames skips the cached trusted-domain list and starts from
        /// the current domain only.
        /// </summary>
        private bool _showAllTrustedDomains;
        /// <summary>
        /// When true, directory connections whose FQDN is not already in the list are left out of
        /// the tree.
        /// </summary>
        private bool _excludeNotTrustedADConnections;

        #region Private methods

        /// <summary>
        /// Orders names only by their count of dot-separated labels and uses the name itself as
        /// both key and caption.
        /// </summary>
        private class DomainNameTreeBuilder:paConsole.UI.Operations.TreeBuilder<string>
        {
            public override int Compare(string s1, string s2)
            {
                if(s1 == s2)
                    return 0;
                if (s1 == null)
                    return -1;
                if (s2 == null)
                    return 1;
                // Empty labels are dropped, so a trailing dot does not count: "corp.com." and
                // "corp.com" both give 2.
                int l1 = s1.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length;
                int l2 = s2.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length;
                return l1.CompareTo(l2);
            }

            public override string GetKey(string node)
            {
                return node;
            }

            public override string GetCaption(string node)
            {
                return node;
            }
        }

        #endregion
        private System.ComponentModel.IContainer components;

        public ucTrustedDomainsTree()
		{
			InitializeComponent();
		}
		
		#region Public events
		/// <summary>
		/// Handlers are attached directly to the inner tree view's AfterSelect, so they receive the
		/// tree view as sender.
		/// </summary>
		public event TreeViewEventHandler SelectedDomainChanged
		{
			add{
				treeView.AfterSelect += value;
			}
			remove{
				treeView.AfterSelect -= value;
			}
		}
		#endregion

        public void Init()
        {
            // Clearing first keeps repeated Init calls from adding duplicate roots.
            treeView.Nodes.Clear();
            Fill();
        }
        private void Fill()
        {
            List<string> domainNames = GetTrustedDomainNames();
            // Sorting by label count puts every possible parent before its descendants, which lets
            // BuildTree look for children only at later indexes.
            domainNames.Sort(new Comparison<string>(Compare));
            List<TreeNode> tn = new List<TreeNode>();
            if(domainNames.Count == 0) return ;
            // domainNames.Count is reread on each pass because BuildTree removes the names it
            // nests; [corp.com, a.corp.com, b.a.corp.com] shrinks to [corp.com] after the first
            // call, so the loop ends with one root.
            for (int i = 0; i < domainNames.Count; i++)
            {
                BuildTree(domainNames, tn, i);
            }
            foreach (TreeNode n in tn)
            {
                this.treeView.Nodes.Add(n);
            }
        }
        private List<string> GetTrustedDomainNames()
        {
            List<string> lDomainNames = new List<string>();
            // Any exception while reading the cache is swallowed, leaving whatever names were
            // gathered before it.
            try
            {
                if (ShowAllTrustedDomains)
                    lDomainNames.AddRange(CalnoRix.DS.Cache.dsCache.Domains.lDomainNames);
                //The local domain is not always part of the trusted domain list,
                //so it is added explicitly.
                dsDomain curDomain = CalnoRix.DS.Cache.dsCache.Domains.GetDomain();
                lDomainNames.Add(curDomain.sDNSName);
            }
            catch (Exception) { }

            // Lowercased keys collapse names that differ only in case; among trusted names the
            // last spelling wins, while a connection FQDN is added only when no spelling of it is
            // present yet.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string domainName in lDomainNames)
            {
                dic[domainName.ToLower()] = domainName;
            }
            if (!ExcludeNotTrustedADConnections)
            {
                //Add nodes from ADConnections which are not part of trusted domains
                foreach (CalnoRix.DS.ADConnection con in CalnoRix.DS.Cache.dsCache.Domains.GetADConnections())
                {
                    if (!dic.ContainsKey(con.FQDN.ToLower()))
                        dic[con.FQDN.ToLower()] = con.FQDN;
                }
            }
            //now we'll return the list
            List<string> res = new List<string>();
            // The dictionary's order does not matter here because Fill sorts the result.
            res.AddRange(dic.Values);
            return res;
        }
        public bool ShowAllTrustedDomains
        {
            get { return _showAllTrustedDomains; }
            set { _showAllTrustedDomains = value; }
        }
        public bool ExcludeNotTrustedADConnections
        {
            get { return _excludeNotTrustedADConnections; }
            set { _excludeNotTrustedADConnections = value; }
        }
        public void SelectDomain(string domainDnsName)
        {
            if (string.IsNullOrEmpty(domainDnsName))
                return;
            // FindNode compares against lowercased node text, so the search name is lowercased
            // too; a node is selected only when exactly one matches.
            TreeNode[] finded = FindNode(treeView.Nodes, domainDnsName.ToLower());
            if (finded != null && finded.Length == 1)
            {
                finded[0].EnsureVisible();
                treeView.Select();
                this.treeView.SelectedNode = finded[0];
            }
        }
        /// <summary>
        /// Find TreeNode by lower case Node Key
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="text">Full dns name in lower case</param>
        /// <returns></returns>
        public TreeNode[] FindNode(TreeNodeCollection nodes, string text)
        {
            // At each level the walk stops at the first node that equals the name or is a
            // dot-suffix of it, so at most one node is returned; "b.a.corp.com" descends through
            // "corp.com" and "a.corp.com" before it matches.
            List<TreeNode> tns = new List<TreeNode>();
            foreach (TreeNode tn in nodes)
            {
                string tnText = tn.Text.ToLower();
                if (tnText == text)
                {
                    tns.Add(tn);
                    break;
                }
                
                if (text.EndsWith("." + tnText))
                {
                    tns.AddRange(FindNode(tn.Nodes, text));
                    break; 
                }
            }
            return tns.ToArray();
        }
        private void BuildTree(List<string> lDomainNames, IList tns, int index)
        {
            // An index past the end adds no node.
            if (lDomainNames.Count<=index) return;
            string lowerStrToFind = lDomainNames[index];
            TreeNode tn = new TreeNode(lowerStrToFind);
            int i = index + 1;
            while (i<lDomainNames.Count)
            {
                // The test requires a dot before the suffix, so "mycorp.com" is not nested under
                // "corp.com".
                if (lDomainNames[i].ToLower().EndsWith("." + lowerStrToFind.ToLower()))
                {
                    // The child is built first, which removes its own descendants from later
                    // indexes; then it is removed itself, and i is not advanced because the next
                    // name has shifted into position i.
                    BuildTree(lDomainNames, tn.Nodes, i);
                    lDomainNames.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            tns.Add(tn);
        }
        /// <summary>
        /// Unlike the nested builder's comparer, names with equal label counts are ordered by
        /// culture-aware string comparison, which gives sibling nodes a fixed order.
        /// </summary>
        private int Compare(string s1, string s2)
        {
            if (s1 == s2)
                return 0;
            if (s1 == null)
                return -1;
            if (s2 == null)
                return 1;
            int l1 = s1.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length;
            int l2 = s2.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length;
            if (l1 == l2)
                return s1.CompareTo(s2);
            return l1.CompareTo(l2);
        }
        
		/// <summary>
		/// Returns null when nothing is selected or when the selected node's Tag does not hold a
		/// dsDomain.
		/// </summary>
		public dsDomain SelectedDomain
		{
			get{
                TreeNode selected = treeView.SelectedNode;
				if(selected == null) return null;
				return selected.Tag as dsDomain;
			}
		}
        /// <summary>
        /// Returns the node caption, which keeps the spelling chosen in GetTrustedDomainNames.
        /// </summary>
        public string SelectedDomainName
        {
            get
            {
                TreeNode selected = treeView.SelectedNode;
                if (selected == null) return null;
                return selected.Text;
            }
        }

		/// <summary>
		/// The components container holds the image list, so disposing it releases the images
		/// before the base control disposes its children.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucTrustedDomainsTree));
            this.treeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.imageList;
            this.treeView.ItemHeight = 20;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.ShowNodeToolTips = true;
            this.treeView.Size = new System.Drawing.Size(364, 242);
            this.treeView.TabIndex = 0;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "ADDomain_16.png");
            this.imageList.Images.SetKeyName(1, "AD_16.png");
            // 
            // ucTrustedDomainsTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView);
            this.Name = "ucTrustedDomainsTree";
            this.Size = new System.Drawing.Size(364, 242);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Created in InitializeComponent and docked to fill the control; nodes show image index 0
        /// both normally and when selected.
        /// </summary>
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.ImageList imageList;
	}
}
