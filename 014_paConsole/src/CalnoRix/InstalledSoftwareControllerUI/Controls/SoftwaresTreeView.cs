/*
 * Shows programs and updates gathered from several machines under two roots, Programs and Updates,
 * each holding a Loading... placeholder until its populate call finishes. Init creates the roots,
 * PopulateSoftwares and PopulateUpdates fill them, and ClearPrograms or ClearUpdates reset a root
 * to the placeholder before the next load. Each entry's background color depends on how many
 * machines have it and whether the fields chosen in the shared CompareObject match. Node edits run
 * on the UI thread: the add and clear methods re-post themselves with BeginInvoke when called from
 * another thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using A;
using CalnoRix.Controls;
using CalnoRix.General;
using CalnoRix.InstalledSoftwareControllerEngine;
using CalnoRix.InstalledSoftwareControllerShared;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
	public class SoftwaresTreeView : msTreeView
	{
		protected Dictionary<string, InstalledSoftwareInfo> _retrivedFiles;
		private static InstalledSoftwareCompareObject _compareObject;

		public SoftwaresTreeView()
			: base(true)
		{
			_retrivedFiles = new Dictionary<string, InstalledSoftwareInfo>();

			SuspendLayout();

			// The three shared images are keyed root, update and category; ClearPrograms adds the
			// same three back after emptying the list.
			ImageList = new ImageList();
			ImageList.ImageSize = new Size(16, 16);
			ImageList.ColorDepth = ColorDepth.Depth32Bit;

			#region images

			ImageList.Images.Add("root", Images.folder16);
			ImageList.Images.Add("update", WindowsSoftwareAndUpdatesWorkerBase.byteArrayToImage(Images.defaultExe16));
			ImageList.Images.Add("category", Images.Category);

			#endregion

			LineColor = Color.Black;

			ResumeLayout();
		}

		/// <summary>
		/// Static and created on first read, so every tree shares one set of comparison choices;
		/// assigning null makes the next read create a fresh default.
		/// </summary>
		public static InstalledSoftwareCompareObject CompareObject
		{
			get
			{
				if (_compareObject == null)
				{
					_compareObject = new InstalledSoftwareCompareObject();
				}
				return _compareObject;
			}
			set { _compareObject = value; }
		}

		public static readonly string PROGRAMS_NODE_ROOT = "Programs";
		public static readonly string UPDATES_NODE_ROOT = "Updates";
		public static readonly string LOADING_NODE = "Loading...";

		/// <summary>
		/// Fallback icon for programs whose icon bytes are missing or do not turn into an image.
		/// </summary>
		private static Icon L = Images.defaultExeIcon;
		/// <summary>
		/// Adds each root only when missing, so repeated calls change nothing; the other methods
		/// index the roots by name and need Init to have run first.
		/// </summary>
		public void Init()
		{
			if (!Nodes.ContainsKey(PROGRAMS_NODE_ROOT))
			{
				Nodes.Add(PROGRAMS_NODE_ROOT, PROGRAMS_NODE_ROOT, "root");
				Nodes[PROGRAMS_NODE_ROOT].Nodes.Add(LOADING_NODE, LOADING_NODE);
			}

			if (!Nodes.ContainsKey(UPDATES_NODE_ROOT))
			{
				Nodes.Add(UPDATES_NODE_ROOT, UPDATES_NODE_ROOT, "root");
				Nodes[UPDATES_NODE_ROOT].Nodes.Add(LOADING_NODE, LOADING_NODE);
			}
		}

		/// <summary>
		/// All machines gives grey when identical and pale yellow otherwise; two or more but not
		/// all gives blue when identical and green otherwise; any other count gives lavender. With
		/// three machines and two instances the second branch is taken.
		/// </summary>
		private Color GetColor(EngineSoftwareInfo swInfo, int machinesCount)
		{
			if (swInfo.Instances.Keys.Count == machinesCount)
			{
				if (IsSoftwareIdentical(swInfo))
				{
					return Color.FromArgb(227, 227, 227);
				}
				return Color.FromArgb(255, 255, 223);
			}
			else if (swInfo.Instances.Keys.Count >= 2)
			{
				if (IsSoftwareIdentical(swInfo))
				{
					return Color.FromArgb(215, 237, 243);
				}
				return Color.FromArgb(205, 234, 158);
			}
			return Color.FromArgb(227, 210, 245);
		}

		/// <summary>
		/// ANDs the identity flags of only the fields switched on in CompareObject; with none
		/// switched on the result is true.
		/// </summary>
		private bool IsSoftwareIdentical(EngineSoftwareInfo swInfo)
		{
			bool identical = true;
			if (CompareObject.IsInstalledOnCompare)
				identical &= swInfo.IsInstalledOnIdentical;
			if (CompareObject.IsLocationCompare)
				identical &= swInfo.IsLocationIdentical;
			if (CompareObject.IsModifyStringCompare)
				identical &= swInfo.IsModifyStringIdentical;
			if (CompareObject.IsPublisherCompare)
				identical &= swInfo.IsPublisherIdentical;
			if (CompareObject.IsSizeCompare)
				identical &= swInfo.IsSizeIdentical;
			if (CompareObject.IsSourceCompare)
				identical &= swInfo.IsSourceIdentical;
			if (CompareObject.IsUninstallStringCompare)
				identical &= swInfo.IsUninstallStringIdentical;
			if (CompareObject.IsVersionCompare)
				identical &= swInfo.IsVersionIdentical;

			return identical;
		}

		public void PopulateUpdates(Dictionary<string, EngineSoftwareInfo> res, int machinesCount, List<string> toSelect)
		{
			// When sxGeneralHelper.QueueSafeInvoke returns true the method stops here; the body
			// runs only on a false return.
			if (sxGeneralHelper.QueueSafeInvoke(this, res, machinesCount, toSelect))
				return;

			try
			{
				string rootName = UPDATES_NODE_ROOT;
				foreach (string key in res.Keys)
				{
					InstalledSoftwareInfo[] arrOfExtProps = new InstalledSoftwareInfo[res[key].Instances.Values.Count];
					res[key].Instances.Values.CopyTo(arrOfExtProps, 0);
					// The category is the Program of the first instance of the update.
					string category = arrOfExtProps[0].Program;
					AddUpdate(category, key, GetColor(res[key], machinesCount));
				}

				// Only the first name in toSelect found among the root's direct children is
				// checked and scrolled into view, then the caller's list is emptied. Under Updates
				// those direct children are category nodes.
				if (toSelect != null && toSelect.Count > 0)
				{
					int called = 0;

					foreach (string s in toSelect)
					{
						if (Nodes[rootName].Nodes.ContainsKey(s))
						{
							TreeNode node = Nodes[rootName].Nodes[s];

							if (called == 0)
							{
								node.Checked = true;
								node.EnsureVisible();
							}

							called++;
						}
					}

					toSelect.Clear();
				}

				// The placeholder is removed only after the entries are added, so it stays visible
				// while loading.
				if (Nodes[rootName].Nodes.ContainsKey(LOADING_NODE))
				{
					Nodes[rootName].Nodes.Remove(Nodes[rootName].Nodes[LOADING_NODE]);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during populate updates operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		public void PopulateSoftwares(Dictionary<string, EngineSoftwareInfo> res, int machinesCount, List<string> toSelect)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, res, machinesCount, toSelect))
				return;

			try
			{
				string rootName = PROGRAMS_NODE_ROOT;

				List<string> tKeys = new List<string>();
				tKeys.AddRange(res.Keys);
				// Sorting makes programs appear alphabetically; updates keep dictionary order.
				tKeys.Sort();

				foreach (string key in tKeys)
				{
					InstalledSoftwareInfo[] arrOfExtProps = new InstalledSoftwareInfo[res[key].Instances.Values.Count];
					res[key].Instances.Values.CopyTo(arrOfExtProps, 0);

					// Each icon is stored under the lower-cased program name, the key AddProgram
					// later gives the node; if storing fails, a warning is logged and the program
					// is still added.
					try
					{
						if(arrOfExtProps[0].IconByteArray != null)
						{
							Image img = WindowsSoftwareAndUpdatesWorkerBase.byteArrayToImage(arrOfExtProps[0].IconByteArray);

							if(img != null)
							{
								ImageList.Images.Add(key.ToLower(), img);
							}
							else
							{
								ImageList.Images.Add(key.ToLower(), L);
							}
						}
						else
						{
							ImageList.Images.Add(key.ToLower(), L);
						}
					}
					catch (Exception ex)
					{
						sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during populate softwares operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
					}

					AddProgram(key, GetColor(res[key], machinesCount));

				}

				if (toSelect != null && toSelect.Count > 0)
				{
					int called = 0;

					foreach (string s in toSelect)
					{
						if (Nodes[rootName].Nodes.ContainsKey(s))
						{
							TreeNode node = Nodes[rootName].Nodes[s];

							if (called == 0)
							{
								node.Checked = true;
								node.EnsureVisible();
							}

							called++;
						}
					}

					toSelect.Clear();
				}

				if (Nodes[rootName].Nodes.ContainsKey(LOADING_NODE))
				{
					Nodes[rootName].Nodes.Remove(Nodes[rootName].Nodes[LOADING_NODE]);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during populate softwares operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		private void AddUpdate(string category, string update, Color bgColor)
		{
			// From a worker thread the call only posts itself to the UI thread and returns; the
			// posted call takes the else branch.
			lock (this)
			{
				try
				{
					if (InvokeRequired)
					{
						BeginInvoke(new MethodInvoker(() => AddUpdate(category, update, bgColor)));
					}
					else
					{
						string rootName = UPDATES_NODE_ROOT;

						TreeNode t = new TreeNode(update);
						t.Name = update;
						t.ImageKey = "update";
						t.SelectedImageKey = "update";
						t.BackColor = bgColor;

						// A category node is created the first time one of its updates arrives.
						if (!Nodes[rootName].Nodes.ContainsKey(category))
						{
							Nodes[rootName].Nodes.Add(category, category, "category", "category");
						}

						Nodes[rootName].Nodes[category].Nodes.Add(t);
					}
				}
				catch (Exception ex)
				{
					sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add update operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
				}
			}
		}

		private void AddProgram(string program, Color bgColor)
		{
			lock (this)
			{
				try
				{
					if (InvokeRequired)
					{
						BeginInvoke(new MethodInvoker(() => AddProgram(program, bgColor)));
					}
					else
					{
						string rootName = PROGRAMS_NODE_ROOT;
						TreeNode t = new TreeNode(program);
						t.Name = program;
						// Lower-casing matches the key PopulateSoftwares used for the icon.
						t.ImageKey = program.ToLower();
						t.SelectedImageKey = program.ToLower();
						t.BackColor = bgColor;

						Nodes[rootName].Nodes.Add(t);
					}
				}
				catch (Exception ex)
				{
					sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add software operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
				}
			}
		}

		public void ClearPrograms()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(_ClearPrograms));
				return;
			}

			Nodes[PROGRAMS_NODE_ROOT].Nodes.Clear();
			// Clearing the list also drops root, update and category, so they are added back
			// below; program icons return only with the next PopulateSoftwares.
			ImageList.Images.Clear();
			ImageList.ImageSize = new Size(16, 16);
			ImageList.ColorDepth = ColorDepth.Depth32Bit;
			if (Nodes.ContainsKey(PROGRAMS_NODE_ROOT))
			{
				Nodes[PROGRAMS_NODE_ROOT].Nodes.Add(LOADING_NODE, LOADING_NODE);
			}

			#region images

			ImageList.Images.Add("root", Images.folder16);
			ImageList.Images.Add("update", WindowsSoftwareAndUpdatesWorkerBase.byteArrayToImage(Images.defaultExe16));
			ImageList.Images.Add("category", Images.Category);

			#endregion
		}

		/// <summary>
		/// Parameterless wrapper so ClearPrograms can be posted as a MethodInvoker.
		/// </summary>
		private void _ClearPrograms()
		{
			ClearPrograms();
		}

		public void ClearUpdates()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(_ClearUpdates));
				return;
			}

			// Unlike ClearPrograms, leaves the image list alone, since update nodes use only the
			// shared images.
			Nodes[UPDATES_NODE_ROOT].Nodes.Clear();
			if (Nodes.ContainsKey(UPDATES_NODE_ROOT))
			{
				Nodes[UPDATES_NODE_ROOT].Nodes.Add(LOADING_NODE, LOADING_NODE);
			}
		}

		private void _ClearUpdates()
		{
			ClearUpdates();
		}

		/// <summary>
		/// A null node counts as under Programs; otherwise the node's top-level ancestor decides.
		/// </summary>
		public bool IsUnderPrograms(TreeNode node)
		{
			if (node == null)
				return true;

			return (GetParentNode(node).Name == PROGRAMS_NODE_ROOT);
		}

		/// <summary>
		/// True when no selected node lies outside Programs, including when nothing is selected.
		/// </summary>
		public bool isAllUnderPrograms()
		{
			foreach (TreeNode node in SelectedNodes)
			{
				if ((GetParentNode(node).Name != PROGRAMS_NODE_ROOT))
					return false;
			}

			return true;
		}

		public bool isAllUnderUpdates()
		{
			foreach (TreeNode node in SelectedNodes)
			{
				if ((GetParentNode(node).Name != UPDATES_NODE_ROOT))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Climbs to the top-level node; a top-level node returns itself.
		/// </summary>
		private TreeNode GetParentNode(TreeNode tn)
		{
			TreeNode tnResult = tn;
			while (tnResult.Parent != null)
			{
				tnResult = tnResult.Parent;
			}
			return tnResult;
		}

		public TreeNode GetNextNodeByText(string text)
		{
			if (SelectedNode == null)
			{
				return null;
			}

			foreach (TreeNode node in SelectedNode.Nodes)
			{
				// Matching is a case-insensitive substring test on Name.
				if (node.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return node;
				}
				return _GetNodeByText(node, text);
			}

			if (SelectedNode.Parent.Nodes.Count > SelectedNode.Index + 1)
			{
				TreeNode treeNode = SelectedNode.Parent.Nodes[SelectedNode.Index + 1];
				return _GetNodeByText(treeNode, text);
			}
			else
			{
				if (SelectedNode.Parent.NextNode == null)
					return null;
				return _GetNodeByText(SelectedNode.Parent.NextNode, text);
			}
		}

		/// <summary>
		/// With nothing selected, the Programs root is selected and the search runs again from
		/// there.
		/// </summary>
		public TreeNode GetNodeByText(string text)
		{
			if (SelectedNode == null)
			{
				SelectedNode = Nodes[PROGRAMS_NODE_ROOT];
				return GetNodeByText(text);
			}

			return _GetNodeByText(SelectedNode, text);
		}

		private TreeNode _GetNodeByText(TreeNode node, string text)
		{
			foreach (TreeNode n in node.Nodes)
			{
				if (n.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return n;
				}

				return _GetNodeByText(n, text);
			}

			// After the children, the node itself is tested, then the walk goes to the next
			// sibling or, after the last one, to the parent's next sibling; a top-level node ends
			// the search with null.
			if (node.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return node;
			}

			if (node.Parent == null)
				return null;

			if (node.Parent.Nodes.Count > node.Index + 1)
			{
				TreeNode treeNode = node.Parent.Nodes[node.Index + 1];
				return _GetNodeByText(treeNode, text);
			}
			else
			{
				if (node.Parent.NextNode == null)
					return null;
				return _GetNodeByText(node.Parent.NextNode, text);
			}
		}

		public void EnsureSelectNode(string foundItem)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, foundItem))
				return;

			// Programs children are tried first, then the Updates categories and their updates;
			// with no match nothing is checked or selected.
			TreeNode foundTreeNode = Nodes[PROGRAMS_NODE_ROOT].Nodes[foundItem];
			if (foundTreeNode == null)
			{
				foundTreeNode = _GetUpdateNode(foundItem);
				if (foundTreeNode == null)
					return;
			}

			foundTreeNode.Checked = true;
			SelectedNode = foundTreeNode;
			SelectedNode.EnsureVisible();
		}

		/// <summary>
		/// Names are compared case-insensitively, each category first and then its updates one
		/// level down.
		/// </summary>
		private TreeNode _GetUpdateNode(string text)
		{
			foreach (TreeNode node in Nodes[UPDATES_NODE_ROOT].Nodes)
			{
				if (string.Compare(node.Name, text, true) == 0)
				{
					return node;
				}

				TreeNode child = GetChildNodeByName(node, text);
				if (child != null)
					return child;
			}
			return null;
		}

		private TreeNode GetChildNodeByName(TreeNode node, string text)
		{
			foreach (TreeNode child in node.Nodes)
			{
				if (string.Compare(child.Name, text, true) == 0)
				{
					return child;
				}
			}
			return null;
		}
	}
}
