/*
 * Extends the WinForms tree view with multi-selection, Ctrl-key keyboard navigation and
 * drag-and-drop moving of nodes. Selection state lives in a TreeViewSelectedNodes object. The
 * select overrides update it: a plain click resets it, Ctrl toggles a node and Shift takes a
 * sibling range built by GetPath, and the control re-raises the object's change events. A drag
 * starts in OnItemDrag, which records the top-most selected nodes plus a composed drag image;
 * OnDragOver highlights the target and refuses drops inside a dragged subtree, and the drop
 * handler hands the nodes to MoveNodes. MoveNodes filters the list, raises a cancellable
 * BeforeNodesMove, moves each node through the virtual MoveTreeNodes and MoveNode, then raises
 * AfterNodeMoved.
 */
using CalnoRix.API;
using Scheduling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;

namespace CalnoRix.Controls
{
	public class msTreeView : TreeView
	{
		#region scrolling handling

		/// <summary>
		/// Win32 scroll-bar position calls used by ScrollPosition; the nBar argument picks the bar
		/// through the SB_ constants below.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern int GetScrollPos(IntPtr hWnd, int nBar);
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos,
		bool bRedraw);

		private const int SB_HORZ = 0x0;
		private const int SB_VERT = 0x1;
		#endregion

		/// <summary>
		/// Assigned once in the constructor after InitializeComponent has run, so it is still null
		/// while OnInitializeComponents executes.
		/// </summary>
		private TreeViewSelectedNodes _SelectedNodes = null;

		public event EventHandler<SelectedTreeNodesChangedEventArgs> SelectedNodesChanged;
		/// <summary>
		/// The virtual hook runs before external subscribers, so a derived class sees each change
		/// first.
		/// </summary>
		protected void FireSelectedNodesChanged(SelectedTreeNodesChangedEventArgs e)
        {
			OnSelectedNodesChanged(e);

			if (SelectedNodesChanged != null)
				SelectedNodesChanged(this, e);
		}
		protected virtual void OnSelectedNodesChanged(SelectedTreeNodesChangedEventArgs e)
        {
        }

		/// <summary>
		/// Re-raises the collection's change notifications as this control's own
		/// SelectedNodesChanged, passing the same event args.
		/// </summary>
		private void _SelectedNodes_SelectedNodesChanged(object sender, SelectedTreeNodesChangedEventArgs e)
		{
			FireSelectedNodesChanged(e);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Point ScrollPosition
		{
			get
			{
				// Any failure reading either bar is swallowed and reported as Point.Empty, so
				// callers cannot tell a failure from a tree scrolled to the origin.
				try
				{
					return new Point(GetScrollPos(this.Handle, SB_HORZ), GetScrollPos(this.Handle, SB_VERT));
				}
				catch (Exception)
				{
				}
				return System.Drawing.Point.Empty;
			}

			set
			{
				try
				{
					// Redraw is suspended while both bars are set, vertical first, and EndUpdate
					// sits in finally so painting resumes even if a call throws; errors are
					// otherwise ignored.
					BeginUpdate();

					SetScrollPos(this.Handle, SB_VERT, value.Y, true);
					SetScrollPos(this.Handle, SB_HORZ, value.X, true);
				}
				catch (Exception)
				{
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		public TreeViewSelectedNodes SelectedNodes
        {
			get { return _SelectedNodes; }
        }

		/// <summary>
		/// ShouldRememberOldColor only chooses which selection collection class is created; either
		/// one is subscribed the same way.
		/// </summary>
		public msTreeView(bool ShouldRememberOldColor = false)
		{
			InitializeComponent();

			if (ShouldRememberOldColor)
				_SelectedNodes = new ColorRememberingSelectedNodes(this);
			else
				_SelectedNodes = new TreeViewSelectedNodes(this);

			_SelectedNodes.SelectedNodesChanged += _SelectedNodes_SelectedNodesChanged;

			// Drop handling is attached as a handler of this control's own DragDrop event rather
			// than as an override.
			this.DragDrop += toolTreeView_DragDrop;
		}

		public virtual void Clear()
		{
			// The selection is emptied before the nodes are removed, so it never refers to nodes
			// that have left the tree.
			_SelectedNodes.Clear();

			Nodes.Clear();
		}

		public void RemoveNode(TreeNode oNode)
		{
			if (oNode == null)
				return;
			// The replacement candidate is read before removal, since a removed node no longer
			// reports its parent or siblings: the parent first, then the previous sibling, then
			// the next one.
			TreeNode newSelectNode = oNode.Parent;

			if (newSelectNode == null)
				newSelectNode = oNode.PrevNode;
			if (newSelectNode == null)
				newSelectNode = oNode.NextNode;

			// Both values are captured before Remove changes them.
			bool bWasSelected = _SelectedNodes.IsSelected(oNode);
			int bCount = _SelectedNodes.Count;

			_SelectedNodes.Remove(oNode);
			oNode.Remove();

			// If the tree still has a natively selected node after removal, it replaces the
			// candidate.
			if (SelectedNode != null)
				newSelectNode = SelectedNode;

			bool bSelected = _SelectedNodes.IsSelected(newSelectNode);
			// A replacement is added only when the removed node was the sole selected node.
			// Removing root B from roots A, B, C while B alone is selected and nothing stays
			// natively selected selects A.
			if (bWasSelected && bCount == 1 && newSelectNode != null && !bSelected)
				_SelectedNodes.Add(newSelectNode); 
		}

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);

			// With Ctrl, clicking an already selected node cancels the native selection and
			// removes the node from the collection instead, so OnAfterSelect does not run for it;
			// this happens even when MultiSelect is false.
			if (bCtrl)
			{
				if (_SelectedNodes.IsSelected(e.Node))
				{
					e.Cancel = true;
					_SelectedNodes.Remove(e.Node);
				}
			}
		}

		/// <summary>
		/// Reads the live keyboard state through ModifierKeys at the moment of the call, not from
		/// any event args.
		/// </summary>
		protected bool bCtrl
        {
			get
            {
				return ((ModifierKeys & Keys.Control) != 0);
            }
        }
		protected bool bShift
		{
			get
			{
				return ((ModifierKeys & Keys.Shift) != 0);
			}
		}
		/// <summary>
		/// Keyboard cursor for Ctrl navigation; OnKeyUp and OnAfterSelect move it without changing
		/// the native selection.
		/// </summary>
		TreeNode m_EnterNode = null;

		/// <summary>
		/// The DefaultValue matches the backing field's initial value of true.
		/// </summary>
		[DefaultValue(true)]
		public bool MultiSelect
		{
			get { return m_bMultiSelect; }
			set { m_bMultiSelect = value; }
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);

			m_EnterNode = e.Node;

			// Without a modifier, or with MultiSelect off, the selection becomes exactly the
			// clicked node.
			if ((!bCtrl && !bShift)|| !MultiSelect)
			{
				_SelectedNodes.Reset(e.Node);
				return;
			}

			if (bCtrl)
			{
				// After a toggle the cursor moves to the collection's last selected node, falling
				// back to the clicked node when the collection reports none.
				_SelectedNodes.ToggelNode(e.Node);
				m_EnterNode = _SelectedNodes.LastSelected;
				if( m_EnterNode == null )
					m_EnterNode = e.Node;
				return;
			}

			if(bShift)
			{  
				// With an empty selection, Shift+click simply selects the clicked node.
				if (_SelectedNodes.Count == 0)
					_SelectedNodes.Add(e.Node);
				else
				{
					// A range is built only between siblings; a node with a different parent
					// restarts the selection at that node. With siblings indexed 0 to 4,
					// FirstSelected at 1 and a Shift+click on 3, GetPath yields nodes 1, 2 and 3.
					if (_SelectedNodes.FirstSelected.Parent == e.Node.Parent)
					{
						List<TreeNode> list;
						// The smaller Index decides which endpoint GetPath receives first, since
						// GetPath walks siblings in increasing Index.
						if (_SelectedNodes.FirstSelected.Index > e.Node.Index)
							list = GetPath(e.Node, _SelectedNodes.LastSelected);
						else
							list = GetPath(_SelectedNodes.FirstSelected, e.Node);

						HashSet<TreeNode> oHash = new HashSet<TreeNode>();

						// When the clicked node is already selected, the nodes on the path from it
						// to LastSelected, except FirstSelected, are left out of the new
						// selection.
						if (_SelectedNodes.IsSelected(e.Node))
						{
							oHash = new HashSet<TreeNode>(GetPath(e.Node, _SelectedNodes.LastSelected));
							oHash.Remove(_SelectedNodes.FirstSelected);
						}
						
						_SelectedNodes.Reset(list.Except(oHash).ToList());
					}
					else
					{
						_SelectedNodes.Reset(e.Node);
						return;
					}
				}
			}

			// The cursor follows the end of the range.
			m_EnterNode = _SelectedNodes.LastSelected;
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			// Navigation and Space-toggling act only while Ctrl is held.
			if (bCtrl)
			{
				if (Nodes.Count == 0)
					return;

				// Cursor fallback order: existing cursor, last selected node, first root.
				if(m_EnterNode == null)
					m_EnterNode = _SelectedNodes.LastSelected;
				if(m_EnterNode == null)
					m_EnterNode = Nodes[0];

				switch (e.KeyCode)
				{
					// Up goes to the previous sibling, else to the parent.
					case Keys.Up:
						if( m_EnterNode.PrevNode != null)
							m_EnterNode = m_EnterNode.PrevNode;
						else if(m_EnterNode.Parent != null )
							m_EnterNode = m_EnterNode.Parent;
						break;
					// Down goes to the next sibling, else to the parent's next sibling; it climbs
					// only one level, so a last child whose parent is also last stays put.
					case Keys.Down:
						if (m_EnterNode.NextNode != null)
							m_EnterNode = m_EnterNode.NextNode;
						else if(m_EnterNode.Parent != null )
                        {
							if (m_EnterNode.Parent.NextNode != null)
								m_EnterNode = m_EnterNode.Parent.NextNode;
						}
						break;
					// Left goes to the parent, else, for a root node, to the previous root.
					case Keys.Left:
						if (m_EnterNode.Parent != null)
							m_EnterNode = m_EnterNode.Parent;
						else if (m_EnterNode.PrevNode != null)
							m_EnterNode = m_EnterNode.PrevNode;
						break;
					// Right expands a collapsed node and enters its first child; a leaf moves to
					// its next sibling.
					case Keys.Right:
						if(m_EnterNode.Nodes.Count > 0)
                        {
							if (m_EnterNode.IsExpanded == false)
								m_EnterNode.Expand();
							m_EnterNode = m_EnterNode.Nodes[0];
						}
						else if (m_EnterNode.NextNode != null)
							m_EnterNode = m_EnterNode.NextNode;

						break;
					case Keys.Add:
						ExpandAll();
						break;

					case Keys.Subtract:
						CollapseAll();
						break;
					// Paging keys leave the cursor untouched and skip the Space check below.
					case Keys.Prior:	// page up
					case Keys.Next:
					case Keys.End:
					case Keys.Home:
						return;
				}

				// Only Space changes the selection; the arrow keys just move the cursor.
				if(e.KeyCode == Keys.Space)
					_SelectedNodes.ToggelNode(m_EnterNode);
			}
		}

		/// <summary>
		/// GetAnchestors adds partial branches and returns two sibling boundary nodes, then the
		/// loop appends every sibling from the left boundary to the right one by Index, both
		/// included. When both boundaries are the same node it is added once.
		/// </summary>
		protected List<TreeNode> GetPath(TreeNode first, TreeNode last)
        {
			List<TreeNode> oList = new List<TreeNode>();
			TreeNode AnchestorLeft ;
			TreeNode AnchestorRight;
			GetAnchestors(first, last, out AnchestorLeft, out AnchestorRight, oList);

			TreeNode oNext = AnchestorLeft;
			while( oNext != null && oNext.Index <= AnchestorRight.Index )
            {
				oList.Add(oNext);
				oNext = oNext.NextNode;
			}

			return oList;
		}

		/// <summary>
		/// Stores every ancestor of oLeft in a hashtable, then climbs from oRight until it meets
		/// one. The two dictionaries record, for each ancestor, the child through which each
		/// endpoint was reached, so the outputs are the common ancestor's children on each side.
		/// For P with children A{a1} and B{b1}, a1 and b1 give P with A and B. If one endpoint is
		/// the other's ancestor, that endpoint is returned and is also its own side's child.
		/// </summary>
		private TreeNode GetCommonAnceslor( TreeNode oLeft, TreeNode oRight, out TreeNode oChildLeft, out TreeNode oChildRight)
        {
			TreeNode oCommonAnceslor;
			oCommonAnceslor = null;
			oChildRight = null;
			oChildLeft = null;

			// This preset only survives when the climb from oRight meets no ancestor of oLeft.
			if( this.Nodes.Count == 1 )
				oCommonAnceslor = this.Nodes[0];

			// Get Ocmmon Anceslor
			Hashtable oAnceslor = new Hashtable();
			TreeNode oNode = oLeft;

			Dictionary<TreeNode, TreeNode> oChildrenLeft = new Dictionary<TreeNode, TreeNode>();
			Dictionary<TreeNode, TreeNode> oChildrenRight = new Dictionary<TreeNode, TreeNode>();
			oChildrenLeft[oLeft] = oLeft;
			oChildrenRight[oRight] = oRight;
			while (oNode != null)
			{
				oAnceslor.Add(oNode, oNode);
				if (oNode.Parent != null)
					oChildrenLeft[oNode.Parent] = oNode;
				oNode = oNode.Parent;
			}

			oNode = oRight;
			while (oNode != null)
			{
				if (oAnceslor.Contains(oNode))
				{
					oCommonAnceslor = oNode;
					break;
				}
				if (oNode.Parent != null)
					oChildrenRight[oNode.Parent] = oNode;
				oNode = oNode.Parent;
			}
			if (oCommonAnceslor != null )
			{
				oChildLeft = oChildrenLeft[ oCommonAnceslor ];
				oChildRight = oChildrenRight[ oCommonAnceslor ];
			}
			return oCommonAnceslor;
        }

		/// <summary>
		/// LCA holds the shallower endpoint level, not a node. When the two side children share a
		/// level, the deeper endpoint's branch is walked back to its side child; when one endpoint
		/// is an ancestor of the other, both outputs become that ancestor and the descendant's
		/// branch is walked back up to it. For P{A{a1, a2}}, GetPath(A, a2) gets a2 then a1 here,
		/// and GetPath then adds A.
		/// </summary>
		private void GetAnchestors( TreeNode pLeft, TreeNode pRight, out TreeNode pLeftAnceslor, out TreeNode pRightAnceslor, List<TreeNode> list)
		{
			int LCA = Math.Min(pLeft.Level, pRight.Level);
			TreeNode left = pLeft;
			TreeNode right = pRight;
			TreeNode common = GetCommonAnceslor(pLeft, pRight, out left, out right);
			pLeftAnceslor = left;
			pRightAnceslor = right;
			if ( pLeftAnceslor.Level == pRightAnceslor.Level )
            {
				if ( pLeft.Level == LCA)
					AddToList(pRight, right, list);
				else
					AddToList(pLeft, left, list);
				return;
            }
			if(left.Level != right.Level )
            {
				pLeftAnceslor = pRightAnceslor = common;
				if (left.Level < right.Level)
					AddToList(pRight, left, list);
				else
					AddToList(pLeft, right, list);
				return;
            }
			if( left.Index < right.Index )
            {
				pLeftAnceslor = left;
				AddToLeft(pLeft, left, list);
				pRightAnceslor = right;
				AddToList(pRight, right, list);
			}
            else if (left.Index > right.Index)
            {
				pLeftAnceslor = right;
				AddToLeft(pRight, right, list);
				pRightAnceslor = left;
				AddToList(pLeft, left, list);
			}
			for (int i = pLeftAnceslor.Index + 1; i < pRightAnceslor.Index; i++)
			{
				var oNode = common.Nodes[i];
				if( oNode.Nodes.Count > 0 )
					AddToLeft(oNode.Nodes[0], oNode, list);
				list.Add(oNode);
			}
		}
 
		/// <summary>
		/// Walks backward in display order from leaf, adding each node until it reaches Anceslor or
		/// null; Anceslor itself is not added. Stepping to a previous sibling descends only one
		/// level, to that sibling's last child; a node without a previous sibling moves to its
		/// parent.
		/// </summary>
		private void AddToList(TreeNode leaf, TreeNode Anceslor, List<TreeNode> list) 
		{
			while( leaf != Anceslor && leaf != null) 
			{
			  list.Add(leaf);
				if (leaf.PrevNode != null )
				{ 
					leaf = leaf.PrevNode;
					if (leaf.Nodes.Count > 0)
						leaf = leaf.Nodes[leaf.Nodes.Count - 1];
				}
				else
				  leaf = leaf.Parent;
			}
  		}

		private void AddToLeft(TreeNode leftLeaf, TreeNode LeftAnceslor, List<TreeNode> list)
		{
			while (leftLeaf != LeftAnceslor)
			{
				list.Add(leftLeaf);
				if (leftLeaf.NextNode != null)
				{
					leftLeaf = leftLeaf.NextNode;
					continue;
				}
				while (leftLeaf != LeftAnceslor && leftLeaf.Parent.NextNode == null)
				{
					leftLeaf = leftLeaf.Parent;
					list.Add(leftLeaf);
				}
				if (leftLeaf == LeftAnceslor || leftLeaf.Parent == LeftAnceslor)
					return;

				list.Add(leftLeaf.Parent);
				leftLeaf = leftLeaf.Parent.NextNode;
				if (leftLeaf.Nodes.Count > 0)
					leftLeaf = leftLeaf.Nodes[0];
			}
		}

		/// <summary>
		/// Node currently highlighted as the drop target during a drag; null when no drag hovers
		/// over an allowed node.
		/// </summary>
		public TreeNode DropLocation
        {
			get
            {
				return m_DropNode;
            }
        }

		private void m_HighlightNode(TreeNode _oNode)
		{
			if (_oNode == null) return;

			_oNode.BackColor = System.Drawing.SystemColors.Highlight;
			_oNode.ForeColor = System.Drawing.SystemColors.HighlightText;
		}
		private void m_UnHighlightNode(TreeNode _oNode)
		{
			if (_oNode == null) return;

			// Selected nodes keep their colors, so leaving a target never clears a selection's
			// look; other nodes get the tree's own colors back.
			if( SelectedNodes.IsSelected(_oNode))
				return;

			_oNode.BackColor = this.BackColor;
			_oNode.ForeColor = this.ForeColor;
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			// Dragging does nothing unless AllowDrop is set on this tree.
			if (this.AllowDrop == false)
				return;

            TreeNode oItemNode = (TreeNode)e.Item;
			// Dragging an unselected node replaces the selection with just that node; dragging a
			// selected one carries the whole selection.
			if (!SelectedNodes.IsSelected(oItemNode))
            {
				SelectedNodes.Clear();
				SelectedNodes.Add(oItemNode);

				this.Refresh();
			}

			// Refills the shared drag collection with the top-most selected nodes and a drag image
			// for this drag.
			m_DragNodes.Fill(SelectedNodes, this);

			// Set the drag node and initiate the DragDrop
			imageList1.Images.Clear();
			// The just-cleared image list receives only the composed image, which BeginDrag uses
			// as index 0.
			if(m_DragNodes.Image != null )
            {
				imageList1.ImageSize = m_DragNodes.Image.Size;
				imageList1.Images.Add(m_DragNodes.Image);
            }
			Point pt = this.PointToClient(Control.MousePosition);
			// The hotspot is the pointer's offset inside the node's bounds, shifted by Indent on
			// X; a pointer at X 50 over a node whose left edge is 40 with Indent 19 gives dx 29.
			int dx = (pt.X + Indent) - oItemNode.Bounds.Left;
			int dy = pt.Y - oItemNode.Bounds.Top;
			if (DragHelper.ImageList_BeginDrag(imageList1.Handle, 0, dx, dy))
			{
				// DoDragDrop returns only after the drag ends, so EndDrag then removes the image.
				DoDragDrop(m_DragNodes, DragDropEffects.Move);
				// Remove drag image
				DragHelper.ImageList_EndDrag();
			}
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			// The effect is set to Move before base runs, so DragOver handlers start from Move.
			e.Effect = DragDropEffects.Move;

			base.OnDragOver(e);

			// The collection is filled only by this tree's OnItemDrag, so drags that did not start
			// there get no highlighting or target checks.
			if (m_DragNodes.IsEmpty)
				return;

			Point pt = this.PointToClient(new Point(e.X, e.Y));
			// Drag the item to the current mouse position and show it
			bool bEnsureVisible = DragHelper.ImageList_DragMove(pt.X, pt.Y);

			// A target needs a node under the pointer and approval from IsAllowedOperation, which
			// derived classes can override.
			TreeNode oNode = this.GetNodeAt(pt);
			if (oNode != null &&
				e.Effect != DragDropEffects.None &&
				IsAllowedOperation(oNode, m_DragNodes.TopNodes))
			{
				e.Effect = DragDropEffects.Move;

				// Rehighlight previous DropNode.
				if (m_DropNode != oNode)
				{
					// Don't immedately move the drag until we normalize the DropNode.
					bool bSuccess = DragHelper.ImageList_DragShowNolock(false);

					// Undo the previos DropNode
					m_UnHighlightNode(m_DropNode);

					// Assign the new DropNode
					m_DropNode = oNode;

					// Apply appearance changes
					m_HighlightNode(m_DropNode);

					// Call this to actually draw the changes.
					this.Refresh();  // instant but not sure exactly why!
					DragHelper.ImageList_DragShowNolock(true);
				}

				{
					// Refuses a drop on any node beneath one of the dragged top nodes, so a node
					// cannot move into its own subtree. The target itself is not checked here;
					// MoveNodes removes a target that is in the list. The highlight has already
					// moved to the refused node.
					TreeNode oParnet = oNode;
				while (oParnet.Parent != null)
				{
					if (m_DragNodes.Contains(oParnet.Parent))
						{
							e.Effect = DragDropEffects.None;
							return;
                    }
						oParnet = oParnet.Parent;
					}
				}
			}
			else
			{
				// No drop allowed with this node.
				// lets the user know the current drop status
				m_UnHighlightNode(m_DropNode);
				// Leaving allowed nodes clears the highlight and the target.
				m_DropNode = null;
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Virtual veto for a drop target, given the dragged top nodes; the base allows every drop.
		/// </summary>
		protected virtual bool IsAllowedOperation( TreeNode dropNode, List<TreeNode> list)
        {
			return true;
        }
	    protected virtual bool IsDropLocation( TreeNode dropNode)
		{
			return true;
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter(drgevent);
			// The drag image is locked to this window on entry, and the hover timer runs until
			// leave or drop to scroll near the edges.
			Point pt = this.PointToClient(new Point(drgevent.X, drgevent.Y));

			// Enter the rectangle.
			DragHelper.ImageList_DragEnter(this.Handle, pt.X, pt.Y);

			// Enable the hover selection timer.
			m_hoverTimer.Enabled = true;
		}
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);

			// Unlock the display.
			bool bSuccess = DragHelper.ImageList_DragLeave(this.Handle);
			// Turn off the timer.
			m_hoverTimer.Enabled = false;
			// Clearing the target and refreshing removes any highlight left by OnDragOver.
			m_UnHighlightNode(m_DropNode);
			m_DropNode = null;
			this.Refresh();
		}

		/// <summary>
		/// Runs as async void, so the cleanup after the await happens once MoveNodes finishes. The
		/// target is null when dropped on empty space, and MoveNodes then returns without moving.
		/// TopNodes is passed directly and MoveNodes filters it in place.
		/// </summary>
		private async void toolTreeView_DragDrop(object sender, DragEventArgs e)
		{
			if (m_DragNodes.IsEmpty == false)
			{
				// Unlock the display, regardless of success.
				bool bSuccess = DragHelper.ImageList_DragLeave(this.Handle);

				// Get the dropped node
				TreeNode dropNode = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
				m_DropNode = dropNode;

				await MoveNodes(m_DragNodes.TopNodes, dropNode);
			}

			m_hoverTimer.Enabled = false;
			m_UnHighlightNode(m_DropNode);
			m_DropNode = null;
		}

		/// <summary>
		/// Detaches the node from its parent's collection, or from the root collection, and appends
		/// it as the last child of dropNode. It contains no await, so it finishes before returning
		/// its task.
		/// </summary>
		protected virtual async Task MoveNode(TreeNode dragNode, TreeNode dropNode)
		{
			// Remove drag node from list first
			if (dragNode.Parent == null)
			{
				this.Nodes.Remove(dragNode);
			}
			else
			{
				dragNode.Parent.Nodes.Remove(dragNode);
			}

			int nodesNum = dropNode.Nodes.Add(dragNode);
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			base.OnGiveFeedback(e);

			// During a move the normal arrow cursor is kept; other effects use the standard drag
			// cursors.
			if (e.Effect == DragDropEffects.Move)
			{
				e.UseDefaultCursors = false;
				Cursor = System.Windows.Forms.Cursors.Default;
			}
			else
				e.UseDefaultCursors = true;
		}
		/// <summary>
		/// Holds the nodes of one drag: TopNodes are the selected nodes with no selected ancestor,
		/// and Image is the composed drag picture. Each Fill resets both.
		/// </summary>
		public class __dragedNodesCollection
		{
			private List<TreeNode> m_TopNodes;
			private Image m_Image;

			public __dragedNodesCollection()
			{
			}

			public void Fill(TreeViewSelectedNodes selectedNodes, TreeView tree)
            {
				TopNodes = new List<TreeNode>();
				Image = null;

				TreeNode[] arr = selectedNodes.ToArray();
				if (arr.Length == 0)
					return;

				int Top = int.MaxValue;
				int Bottom = 0;
				int Left = int.MaxValue;
				int Right = 0;

				foreach (TreeNode oNode in arr)
				{
					// A node is top-most only if no ancestor is selected; moving it carries its
					// selected descendants, so they are not moved separately. Selected A, its
					// child a1 and root B give TopNodes A and B.
					bool bTopNode = true;

					if (oNode.Bounds.Top < Top)
						Top = oNode.Bounds.Top;
					if (oNode.Bounds.Bottom > Bottom)
						Bottom = oNode.Bounds.Bottom;

					if (oNode.Bounds.Left < Left)
						Left = oNode.Bounds.Left;
					if (oNode.Bounds.Right > Right)
						Right = oNode.Bounds.Right;

					TreeNode oParent = oNode.Parent;
					while (oParent != null)
					{
						if (selectedNodes.IsSelected(oParent))
						{
							bTopNode = false;
							break;
						}
						oParent = oParent.Parent;
					}
					if (bTopNode)
						TopNodes.Add(oNode);
				}

				// The image is built from all selected nodes, not only the top-most, at a fixed 70
				// by 90 pixels.
				var oImage = FromNodes(arr, tree, new Size( 70, 90));
				Image = oImage;
			}
			/// <summary>
			/// Same top-node filtering without building an image, so Image stays null.
			/// </summary>
			public void Fill(TreeViewSelectedNodes selectedNodes)
			{
				TopNodes = new List<TreeNode>();
				Image = null;

				TreeNode[] arr = selectedNodes.ToArray();
				if (arr.Length == 0)
					return;

				foreach (TreeNode oNode in arr)
				{
					bool bTopNode = true;

					TreeNode oParent = oNode.Parent;
					while (oParent != null)
					{
						if (selectedNodes.IsSelected(oParent))
						{
							bTopNode = false;
							break;
						}
						oParent = oParent.Parent;
					}
					if (bTopNode)
						TopNodes.Add(oNode);
				}
			}

			public bool IsEmpty
			{
				get
				{
					// A collection never filled counts as empty.
					if (TopNodes != null)
						return TopNodes.Count == 0;
					return true;
				}
			}
			public List<TreeNode> TopNodes
			{
				get { return m_TopNodes; }
				set { m_TopNodes = value; }
			}
			public Image Image
			{
				get { return m_Image; }
				set { m_Image = value; }
			}
			/// <summary>
			/// Compares by reference against the top nodes only; descendants of dragged nodes are
			/// caught by the ancestor walk in OnDragOver.
			/// </summary>
			public bool Contains(TreeNode node)
            {
				if (node == null || IsEmpty)
					return false;
				foreach( var val in TopNodes )
                {
					if (val == node)
						return true;
                }
				return false;
            }
			
			/// <summary>
			/// Collects each distinct image the nodes use from the tree's ImageList, skipping
			/// negative or out-of-range indexes. The first collected image fills the whole bitmap;
			/// each further one is drawn at half size, centered, with its alpha scaled to 0.7 by
			/// the color matrix. A blue box holding the white selected-node count is drawn centered
			/// on top.
			/// </summary>
			public Image FromNodes(TreeNode[] arr, TreeView tree, Size s)
			{
				Dictionary<int, Image> oImageIndicies = new Dictionary<int, Image>();
				if (tree.ImageList != null)
				{
					foreach (TreeNode oNode in arr)
					{
						if (oNode.ImageIndex >= 0)
						{ 
							if (oImageIndicies.ContainsKey(oNode.ImageIndex) == false)
							{
								if (tree.ImageList.Images.Count > oNode.ImageIndex)
									oImageIndicies[oNode.ImageIndex] = tree.ImageList.Images[oNode.ImageIndex];
							}
						}
					}
				}
				// For 70 by 90 the half-size images are 35 by 45 at offset 17, 22.
				Bitmap oNewImage = new Bitmap(s.Width, s.Height);
				// set the opacity

				ImageAttributes oImageAttributes = new ImageAttributes();
				ColorMatrix oColorMatrix = new ColorMatrix(new float[][]
				{
						new float[]
						{1.0F, 0.0F, 0.0F, 0.0F, 0.0F},
						new float[]
						{0.0F, 1.0F, 0.0F, 0.0F, 0.0F},
						new float[]
						{0.0F, 0.0F, 1.0F, 0.0F, 0.0F},
						new float[]
						{0.0F, 0.0F, 0.0F, 0.7F, 0.0F},
						new float[]
						{0.0F, 0.0F, 0.0F, 0.0F, 1.0F}
				});
				oImageAttributes.SetColorMatrix(oColorMatrix);

				Rectangle rect = new Rectangle(0, 0, s.Width, s.Height);

				int iIndex = 0;
				string NumSel = arr.Length.ToString();
				using (Graphics g = Graphics.FromImage(oNewImage))
				{
					foreach (Image oImage in oImageIndicies.Values)
					{
						Image imgMoveFolder = oImage;
						if (iIndex == 0)
							g.DrawImage(imgMoveFolder, rect);
						else
						{
							Size sImage = new Size(s.Width / 2, s.Height / 2);
							var x = (rect.Width - sImage.Width) / 2;
							var y = (rect.Height - sImage.Height) / 2;

							Rectangle imageRect = new Rectangle(new Point(x, y), sImage);
							g.DrawImage(imgMoveFolder, imageRect,
									0, 0, imgMoveFolder.Width, imgMoveFolder.Height,
									GraphicsUnit.Pixel, oImageAttributes);
						}
						iIndex++;
					}

					SizeF nodeCount = g.MeasureString(NumSel, tree.Font);

					// The box is the measured text size plus 5 pixels each way.
					Size szBubble = new Size((int)nodeCount.Width + 5, (int)nodeCount.Height + 5);
					var xx = (rect.Width - szBubble.Width) / 2;
					var yy = (rect.Height - szBubble.Height) / 2;

					RectangleF szRect = new RectangleF(new PointF(xx, yy), szBubble);

					using (Brush BubbleColor = new SolidBrush(Color.Blue))
					{
						g.FillRectangle(BubbleColor, szRect);
					}

					StringFormat oStringFormat = new StringFormat();
					oStringFormat.Alignment = StringAlignment.Center;
					oStringFormat.LineAlignment = StringAlignment.Center;
					using (Brush TextColor = new SolidBrush(Color.White))
					{
						g.DrawString(NumSel, tree.Font, TextColor, szRect, oStringFormat);
					}
				}
				return oNewImage;
			}
		}
		/// <summary>
		/// Reused across drags and not cleared after a drop; OnItemDrag refills it.
		/// </summary>
		private __dragedNodesCollection m_DragNodes = new __dragedNodesCollection();
		private bool m_bMultiSelect = true;
		/// <summary>
		/// Backing delegates for the custom add and remove accessors of the two move events.
		/// </summary>
		private EventHandler<BeforeNodesMoveEventArgs> BeforeNodesMoveEvent;
		private EventHandler<NodesMovedEventArgs> AfterNodeMovedEvent;
		/// <summary>
		/// Enabled only from drag enter until drag leave or drop.
		/// </summary>
		private System.Windows.Forms.Timer m_hoverTimer;
		private System.Windows.Forms.ImageList imageList1;
		private TreeNode m_DropNode = null;
		protected TreeNode tempDropNode;
		protected System.ComponentModel.IContainer components;
		/// <summary>
		/// Height in pixels of the bands at the top and bottom edges where hovering during a drag
		/// scrolls.
		/// </summary>
		private const int _TreeNodeHoverTimerMouseHoverTreeScrollHotSpotPx = 5;

		public event EventHandler<BeforeNodesMoveEventArgs> BeforeNodesMove
		{
			add { BeforeNodesMoveEvent += value; }
			remove { BeforeNodesMoveEvent -= value; }
		}
		protected virtual void OnBeforeNodesMove(BeforeNodesMoveEventArgs e)
        {
        }
		/// <summary>
		/// The derived hook runs first and can cancel by setting Cancel, in which case subscribers
		/// are not called; subscribers can still cancel, which MoveNodes checks afterward.
		/// </summary>
		private void OnInternalBeforeNodesMove(BeforeNodesMoveEventArgs e )
        {
			OnBeforeNodesMove(e);

			if (e.Cancel)
				return;

			if (BeforeNodesMoveEvent != null)
				BeforeNodesMoveEvent(this, e);
		}
		public event EventHandler<NodesMovedEventArgs> AfterNodeMoved
		{
			add { AfterNodeMovedEvent += value; }
			remove { AfterNodeMovedEvent -= value; }
		}
		protected virtual void OnAfterNodesMoved(NodesMovedEventArgs e)
		{
		}
		/// <summary>
		/// Hook first, then subscribers; nothing here can undo a finished move.
		/// </summary>
		private void OnInternalAfterNodesMoved(NodesMovedEventArgs e)
		{
			OnAfterNodesMoved(e);

			if (AfterNodeMovedEvent != null)
				AfterNodeMovedEvent(this, e);
		}

		/// <summary>
		/// The components container owns the image list and the 200 ms timer.
		/// OnInitializeComponents runs before double buffering, Indent and ItemHeight are set, so
		/// these three values win over anything the hook sets for them. It also runs from the
		/// constructor before the selection collection exists.
		/// </summary>
		public void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.m_hoverTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_hoverTimer
			// 
			this.m_hoverTimer.Interval = 200;
			this.m_hoverTimer.Tick += new System.EventHandler(this.m_hoverTimer_Tick);

			OnInitializeComponents();

			DoubleBuffered = true;
			this.Indent = 19;
			this.ItemHeight = 20;
			this.ResumeLayout(false);
		}
        protected override bool DoubleBuffered { get => base.DoubleBuffered; set => base.DoubleBuffered = value; }
        protected virtual void OnInitializeComponents()
		{
		}

		private void m_hoverTimer_Tick(object sender, System.EventArgs e)
		{
			// See if the mouse is at the top or bottom of the tree,
			//  and scroll it one node appropriately if needed.
			Point pt = this.PointToClient(Control.MousePosition);
			
			// Scrolling needs a node under the pointer, so hovering over empty space below the
			// last node does nothing.
			TreeNode node = GetNodeAt(pt);
			if (node == null)
				return;

			// Within 5 pixels of the top edge the previous visible node is brought into view.
			// Within 5 pixels of the bottom of the control's Size the next visible node is: for a
			// height of 300, anything below 295. The drag image is hidden around the scroll and
			// repaint.
			if (pt.Y < _TreeNodeHoverTimerMouseHoverTreeScrollHotSpotPx)
			{
				// See if we can select the previous node
				if (node.PrevVisibleNode != null)
				{
					node = node.PrevVisibleNode;

					bool bEnsureVisible = DragHelper.ImageList_DragShowNolock(false);
					node.EnsureVisible();
					Refresh();  // instant but not sure exactly why!
					bool b2 = DragHelper.ImageList_DragShowNolock(true);
				}
			}
			else if (pt.Y > (Size.Height - _TreeNodeHoverTimerMouseHoverTreeScrollHotSpotPx))
			{
				// See if we can select the next node
				if (node.NextVisibleNode != null)
				{
					node = node.NextVisibleNode;

					bool bEnsureVisible = DragHelper.ImageList_DragShowNolock(false);
					node.EnsureVisible();
					Refresh();  // instant but not sure exactly why!
					bool b2 = DragHelper.ImageList_DragShowNolock(true);
				}
			}
		}
		/// <summary>
		/// Removes the target itself and nodes already directly under it, stepping i back after
		/// each RemoveAt so the element shifted into that slot is still checked. The caller's list
		/// is changed: for target T and list T, c, x with c a child of T, only x remains.
		/// </summary>
		public async Task MoveNodes(List<TreeNode> nodes, TreeNode targetParent)
		{
			for (var i = 0; i < nodes.Count; i++)
            {
				if (nodes[i] == targetParent)
				{
					nodes.RemoveAt(i);
					i--;
					continue;
				}

				if (nodes[i].Parent == targetParent)
                {
					nodes.RemoveAt(i);
					i--;
				}
            }

			// A null target or nothing left to move ends here without raising either event.
			if (targetParent == null || nodes.Count <= 0)
				return;

			BeforeNodesMoveEventArgs e = new BeforeNodesMoveEventArgs();
			e.Destination = targetParent;
			e.Nodes = nodes;

			// Handlers can cancel through e.Cancel and pass data to the after-event through
			// e.State.
			OnInternalBeforeNodesMove(e);

			if (e.Cancel)
				return;

			try
			{
				// Exceptions from moving, expanding or the after-event handlers are shown in a
				// message box and traced; nodes moved before the failure stay moved. Exceptions
				// from before-event handlers are outside this try.
				await MoveTreeNodes(nodes, targetParent);
				targetParent.Expand();

				NodesMovedEventArgs f = new NodesMovedEventArgs();
				f.State = e.State;
				f.Nodes = e.Nodes;

				OnInternalAfterNodesMoved(f);
			}
			catch (Exception ex)
			{
				string strErrMsg = "Moving the selected nodes failed.\r\n";
				DialogResult res = MessageBox.Show( strErrMsg + ex.Message, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

				CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Error, "Treeview", 0, strErrMsg + CalnoRix.General.sxDebug.GetRecursiveException(ex));
			}
		}

		/// <summary>
		/// Moves the nodes in list order, awaiting each MoveNode. It skips the target itself, and
		/// clears the tree's native selection before detaching the natively selected node.
		/// </summary>
		protected virtual async Task MoveTreeNodes(List<TreeNode> nodes, TreeNode targetParent)
        {
			foreach (var val in nodes)
			{
				if (val == targetParent)
					continue;

				if (val == SelectedNode)
				{
					SelectedNode = null;
				}
				await MoveNode(val, targetParent);
			}
		}
	}
}
