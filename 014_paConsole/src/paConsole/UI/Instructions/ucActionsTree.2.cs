/*
 * Supplies a tree control with action items, taken either from a live operation collection or from
 * a fixed array of actions. Operation added and removed events only queue TreeModelEventArgs under
 * a lock. ClearBuffers later raises them in a fixed order: NodesInserted first, then a single
 * batched NodesRemoved, then NodesChanged. GetChildren builds new root items on every call, and in
 * collection mode it filters them by instruction browsability unless ShowHidden is set. Deeper
 * levels come from the parent item's action collection. Init and toggling ShowHidden raise
 * StructureChanged on the empty path, so the whole tree is reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using ZalriVio.Controls.Tree;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;
using libCalnoRixCommonGUI;

namespace paConsole.UI.Instructions
{
	public class ActionsTreeModel : ITreeModel
	{
		private OperationCollection ooOperationsCollection;

		/// <summary>
		/// The three pending-event lists are filled by the operation handlers and NodesHandler and
		/// drained by ClearBuffers; every access goes through ooEventsLock.
		/// </summary>
		private List<TreeModelEventArgs> ooNodesChangedEvents = new List<TreeModelEventArgs>();
		private List<TreeModelEventArgs> ooNodesInsertedEvents = new List<TreeModelEventArgs>();
		private List<TreeModelEventArgs> ooNodesRemovedEvents = new List<TreeModelEventArgs>();
		private object ooEventsLock = new object();

		private ucActionsTree ooActionsTree;
		private paAction[] ooActionsArray;
		private bool obShowHidden;
		public ActionsTreeModel(ucActionsTree actionsTree)
		{
			this.ooActionsTree = actionsTree;
		}

		/// <summary>
		/// Subscribes before announcing a full reload, so later additions and removals arrive as
		/// queued incremental events.
		/// </summary>
		public void Init(OperationCollection	Operations )
		{
			this.ooOperationsCollection = Operations;
			this.ooOperationsCollection.OperationAdded += new EventHandler<OperationEventArgs>(OnOperationAdded);
			this.ooOperationsCollection.OperationRemoved += new EventHandler<OperationEventArgs>(OnOperationRemoved);
			OnStructureChanged(TreePath.Empty);
		}

		/// <summary>
		/// GetChildren reads this array only while no operation collection has been set, so it has
		/// no visible effect after the collection overload has run.
		/// </summary>
		public void Init( paAction[] arr )
		{
			ooActionsArray = arr;
			OnStructureChanged(TreePath.Empty);
		}

		private void OnOperationRemoved(object sender, OperationEventArgs e)
		{
			// Only an operation whose Node is an ActionTreeItem can be reported as removed; any
			// other is ignored without queuing anything.
			ActionTreeItem item = e.Operation.Node as ActionTreeItem;
			if (item == null)
				return;

			//treePath is empty because the item is removed from root
			TreeModelEventArgs ev = new TreeModelEventArgs(TreePath.Empty, new int[] { e.Index }, new object[] { item });

			lock (this.ooEventsLock)
			{
				this.ooNodesRemovedEvents.Add(ev);
			}
		}

		private void OnOperationAdded(object sender, OperationEventArgs e)
		{
			// Unlike removal, a new item is built here, and items the filter hides are dropped so
			// that their indices are never queued.
			ActionTreeItem item = new ActionTreeItem((paAction)e.Operation, this);

			if (ShouldOmitAction(item))
				return;

			//treePath is empty because the item is inserted to root
			TreeModelEventArgs ev = new TreeModelEventArgs(TreePath.Empty, new int[] { e.Index }, new object[] { item });

			lock (this.ooEventsLock)
			{
				this.ooNodesInsertedEvents.Add(ev);
			}
		}

		public void ClearBuffers()
		{
			lock (ooEventsLock)
			{
				//notify about inserted nodes
				foreach (TreeModelEventArgs inserted in ooNodesInsertedEvents)
					OnNodesInserted(inserted);
				this.ooNodesInsertedEvents.Clear();

				//notify about removed nodes
				List<object> removedNodes = new List<object>();
				// All queued removals are merged into one event with no indices. For example, two
				// removals of one item each produce a single event with two children.
				foreach (TreeModelEventArgs args in ooNodesRemovedEvents)
					removedNodes.AddRange(args.Children);
				this.ooNodesRemovedEvents.Clear();

				if (removedNodes.Count > 0)
					OnNodesRemoved(new TreeModelEventArgs(TreePath.Empty, null, removedNodes.ToArray()));


				//notify about changed nodes
				foreach (TreeModelEventArgs changed in ooNodesChangedEvents)
					OnNodesChanged(changed);
				this.ooNodesChangedEvents.Clear();
			}
		}

		public void Clear()
		{
			ooOperationsCollection.Clear();
		}

		public bool ShowHidden
		{
			get { return obShowHidden; }
			set
			{
				if (obShowHidden == value)
					return;

				// Pending events are discarded because their indices and items were computed under
				// the old filter; the structure reload that follows rebuilds the tree instead.
				lock (ooEventsLock)
				{
					obShowHidden = value;
					this.ooNodesInsertedEvents.Clear();
					this.ooNodesChangedEvents.Clear();
					this.ooNodesRemovedEvents.Clear();
				}
				OnStructureChanged(TreePath.Empty);
			}
		}

		public IEnumerable GetChildren(TreePath treePath)
		{
			// Without a collection, the array feeds only the root level, and every deeper path
			// yields nothing.
			if (ooOperationsCollection == null)
			{
				if (ooActionsArray == null)
					yield break;

				if (treePath.IsEmpty())
				{
					foreach (paAction rAction in ooActionsArray)
					{
						ActionTreeItem item = new ActionTreeItem(rAction, this);
						yield return item;
					}
				}
				yield break;
			}

			if (treePath.IsEmpty())
			{
				foreach (Operation operation in ooOperationsCollection)
				{
					ActionTreeItem item = new ActionTreeItem((paAction)operation, this);
					//Don't show non-browsable operations (if it's not instruction. it's a procedure - 
					//which has no interface for browsability of its own.
					//so the instruction inside the procedure rules instead).
					if (this.ShouldOmitAction(item))
						continue;

					yield return item;
				}
				yield break;
			}

			//else - the collection has parent
			List<ActionTreeItem> list = new List<ActionTreeItem>();
			ActionTreeItem parent = treePath.LastNode as ActionTreeItem;
			if (parent == null)
				yield break;

			ActionCollection collection = parent.Action as ActionCollection;
			foreach (paAction operation in collection.Actions)
			{
				// Child items are not passed through ShouldOmitAction; only root items in
				// collection mode are filtered.
				var item = new ActionTreeItem(operation, this, parent);
				list.Add(item);
			}

			foreach (ActionTreeItem item in list)
				yield return item;
		}

		private bool ShouldOmitAction(ActionTreeItem item)
		{
			return ShouldOmitAction(item.Action.InstructionId);
		}

		/// <summary>
		/// Returns false when hidden items are shown; otherwise it hides only instructions marked
		/// not browsable. An ArgumentException from the lookup is tolerated when the id names a
		/// procedure and rethrown otherwise, so an unknown id surfaces as an exception from
		/// GetChildren or OnOperationAdded.
		/// </summary>
		private bool ShouldOmitAction(string instructionId)
		{
			if (this.obShowHidden)
				return false;

			try
			{
				Instruction myInstruction = InstructionFactory.CreateFactory().GetInstruction(instructionId);

				//null in case of procedure..

				return myInstruction != null && !myInstruction.Browsable;
			}
			catch (ArgumentException)
			{
				//if myInstruction==null and exceptio we couldn't find the Instruction in our dll's
				if (InstructionFactory.CreateFactory().GetProcedure(instructionId) != null)
					return false;

				//It's neither instruction nor procedure - throw exception
				throw;
			}
		}

		/// <summary>
		/// Queues a change for the item at its current tree path; the tree sees the change only on
		/// the next ClearBuffers.
		/// </summary>
		internal void NodesHandler(ActionTreeItem item)
		{
			TreeModelEventArgs args = new TreeModelEventArgs(item.TreePath(), new object[] { item });
			lock (this.ooEventsLock)
			{
				this.ooNodesChangedEvents.Add(args);
			}
		}

		internal Image getImage(paAction aItem)
		{
			return ooActionsTree.GetStatusImage(aItem);
		}

		#region ITreeModel Members
		/// <summary>
		/// A path whose last node is not an ActionTreeItem is treated as a leaf.
		/// </summary>
		public bool IsLeaf(TreePath treePath)
		{
			ActionTreeItem item = treePath.LastNode as ActionTreeItem;
			if (item == null)
				return true;
			return item.IsLeaf;
		}

		public event EventHandler<TreeModelEventArgs> NodesChanged;
		private void OnNodesChanged(TreeModelEventArgs args)
		{
			if (NodesChanged != null)
				NodesChanged(this, args);
		}

		public event EventHandler<TreeModelEventArgs> NodesInserted;
		private void OnNodesInserted(TreeModelEventArgs args)
		{
			if (NodesInserted != null)
				NodesInserted(this, args);
		}

		public event EventHandler<TreeModelEventArgs> NodesRemoved;
		private void OnNodesRemoved(TreeModelEventArgs args)
		{
			if (NodesRemoved != null)
				NodesRemoved(this, args);
		}

		public event EventHandler<TreePathEventArgs> StructureChanged;
		private void OnStructureChanged(TreePath path)
		{
			if (StructureChanged != null)
				StructureChanged(this, new TreePathEventArgs(path));
		}
		#endregion

	}


	/// <summary>
	/// Carries the action item that received focus; the item is set through oActionItem after
	/// construction.
	/// </summary>
	public class ActionFocusChangedEventArgs : EventArgs
	{
		public ActionFocusChangedEventArgs() { }

		private ActionTreeItem ooActionItem;

		public ActionTreeItem oActionItem
		{
			get { return ooActionItem; }
			set { ooActionItem = value; }
		}
	}
}
