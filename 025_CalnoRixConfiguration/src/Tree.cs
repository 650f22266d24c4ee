using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using log4net;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Represent a tree graph structure.
	/// </summary>
	public class Tree<T>
	{
		/// <summary>
		/// Maps each item to its node and holds every node in the tree, so an item can appear at
		/// most once; all lookups and duplicate checks go through it.
		/// </summary>
		private Dictionary<T, TreeNode<T>> _index;
		/// <summary>
		/// Root nodes only; children hang off their parent node's own collection.
		/// </summary>
		private TreeNodeCollection<T> _nodes;
		private ILog _logger = LogManager.GetLogger("TreeLoader");

		public Tree()
		{
			Nodes = new TreeNodeCollection<T>();
			Index = new Dictionary<T, TreeNode<T>>();
		}

		public Tree(IEqualityComparer<T> comparer)
		{
			Nodes = new TreeNodeCollection<T>();
			Index = new Dictionary<T, TreeNode<T>>(comparer);
		}

		public Dictionary<T, TreeNode<T>> Index
		{
			get
			{
				return _index;
			}
			private set
			{
				_index = value;
			}
		}

		public TreeNodeCollection<T> Nodes
		{
			get
			{
				return _nodes;
			}
			private set
			{
				_nodes = value;
			}
		}

		public void Clear()
		{
			Index.Clear();
			Nodes.Clear();
		}

		/// <summary>
		/// Returns the node stored under the data, so when the data is already in the tree the
		/// existing node comes back and the new one is dropped.
		/// </summary>
		public TreeNode<T> AddNode(TreeNode<T> parent, T data)
		{
			var node = new TreeNode<T>(data);
			AddNode(parent, node);
			Index.TryGetValue(data, out node);
			return node;
		}

		/// <summary>
		/// A null or unknown parent key adds the item as a root.
		/// </summary>
		public TreeNode<T> AddNode(T parentData, T data)
		{
			TreeNode<T> parent = null;
			if (parentData != null)
				Index.TryGetValue(parentData, out parent);
			return AddNode(parent, data);
		}

		/// <summary>
		/// Data already indexed is ignored silently, leaving the existing node where it is.
		/// </summary>
		public void AddNode(TreeNode<T> parent, TreeNode<T> child)
		{
			if (Index.ContainsKey(child.Data))
				return;
			Index[child.Data] = child;
			if (parent != null)
				parent.Nodes.Add(child);
			else
				Nodes.Add(child);
			child.Parent = parent;
		}

		public void AddManyNodes(T parentData, IEnumerable<T> data)
		{
			TreeNode<T> parent = null;
			if (parentData != null)
				Index.TryGetValue(parentData, out parent);
			this.AddManyNodes(parent, data.Select(c => new TreeNode<T>(c)));
		}

		/// <summary>
		/// Children whose data is already indexed are filtered out first; ToArray keeps the filter
		/// from running again on each enumeration below.
		/// </summary>
		public void AddManyNodes(TreeNode<T> parent, IEnumerable<TreeNode<T>> children)
		{
			children = children.Where<TreeNode<T>>(c => !this.Index.ContainsKey(c.Data)).ToArray<TreeNode<T>>();
			foreach (var child in children)
			{
				this.Index[child.Data] = child;
				child.Parent = parent;
			}
			var funcs = children;
			if (parent != null)
			{
				parent.Nodes.AddRange(funcs);
			}
			else
			{
				Nodes.AddRange(funcs);
			}
		}

		/// <summary>
		/// The sub tree shares the node object with this tree and indexes only that node, not its
		/// descendants, so lookups of deeper items in it fail.
		/// </summary>
		public Tree<T> SubTree(TreeNode<T> node)
		{
			if (node == null)
				return this;
			return new Tree<T>() { Index = { { node.Data, node } }, Nodes = { node } };
		}

		/// <summary>
		/// Nothing happens unless both keys are non-null and indexed; only the removed node leaves
		/// the index, its descendants stay indexed.
		/// </summary>
		public void RemoveNode(T parentData, T data)
		{
			TreeNode<T> parent = null;
			TreeNode<T> node = null;
			if (parentData != null && data != null)
			{
				if (this.Index.TryGetValue(parentData, out parent))
				{
					if (this.Index.TryGetValue(data, out node))
					{
						bool result = parent.Nodes.Remove(node);
						Index.Remove(node.Data);
					}
				}
			}
		}

		/// <summary>
		/// Detaches the node from its parent, or from the roots when it has none; its descendants
		/// stay in the index.
		/// </summary>
		public void RemoveNode(T data)
		{
			TreeNode<T> node = null;
			if (!this.Index.TryGetValue(data, out node))
				return;
			if (node.Parent != null)
			{
				node.Parent.Nodes.Remove(node);
			}
			else
			{
				bool flag = this.Nodes.Remove(node);
			}
			bool flag1 = this.Index.Remove(data);

		}

		/// <summary>
		/// Depth-first order; the array is sized from the index, so it matches the node count only
		/// when every indexed node is reachable from the roots.
		/// </summary>
		public T[] ToArray()
		{
			var arr = new T[Index.Count];
			var index = 0;
			if (Nodes != null)
				foreach (var node in Nodes)
				{
					index = node.CopyTo(arr, index);
				}
			return arr;
		}

		public bool TryGetNode(T data, out TreeNode<T> node)
		{
			node = null;
			if (data == null)
				return false;
			return Index.TryGetValue(data, out node);
		}

		public TreeNode<T> GetNode(T data)
		{
			return Index[data];
		}

		/// <summary>
		/// Sorting by path first is meant to place parents ahead of children, so a parent is
		/// already indexed when its children arrive.
		/// </summary>
		public static Tree<T> CreateTree(IEnumerable<T> col, GetObjectPath<T> pathResolver)
		{
			var tree = new Tree<T>();
			List<T> sortedCollection = null;
			if (col is List<T>)
				sortedCollection = (List<T>)col;
			else
			{
				sortedCollection = new List<T>();
				sortedCollection.AddRange(col);
			}
			sortedCollection.Sort(ConfigurationPath.CreateTreeSortComparer<T>(pathResolver));

			var index = new Dictionary<string, T>();
			foreach (var obj in sortedCollection)
			{
				// Paths are compared case-insensitively; the first item for a path wins and later
				// ones with the same lowered path are dropped.
				var path = pathResolver(obj).ToLower();
				if (!index.ContainsKey(path))
				{
					index[path] = obj;
					var parentPath = ConfigurationPath.GetParentPath(path);
					T parent;
					// When the parent path has no item, parent is default(T) and the item is added
					// as a root.
					index.TryGetValue(parentPath, out parent);
					var node = tree.AddNode(parent, obj);
				}
			}
			return tree;
		}

		/// <summary>
		/// Perform a level-order traversal starting from the root nodes and visiting each level 
		/// before going down to the next one.
		/// </summary>
		/// <param name="action">Action performed on visited nodes. The method gets called with 1 parameter - the data of the current node</param>
		public void PreOrder(Action<T> action)
		{
			PreOrder((current, loopContext) => action(current));
			
		}

		/// <summary>
		/// Perform a level-order traversal starting from the root nodes and visiting each level 
		/// before going down to the next one.
		/// </summary>
		/// <param name="action">Action performed on visited nodes. The method gets called with 2 parameters - the data of the current node, 
		/// and a context that contains the TreeLoopContext instance that allows the callback to control the flow of the traversal.</param>
		public void PreOrder(Action<T, TreeLoopContext> action)
		{
			var q = new Queue<TreeNode<T>>();
			foreach (var n in this.Nodes)
			{
				q.Enqueue(n);
			}

			while (q.Count > 0)
			{
				var node = q.Dequeue();
				// A fresh context per node, so Continue affects only the children of the node that
				// called it.
				var loopContext = new TreeLoopContext();
				action(node.Data, loopContext);
				if (loopContext.IsCancelled)
					return;
				if (loopContext.Skip)
					continue;
				foreach (var n in node.Nodes)
				{
					q.Enqueue(n);
				}
			}
		}

		/// <summary>
		/// Perform a level-order traversal starting from the root nodes and visiting each level 
		/// before going down to the next one.
		/// </summary>
		/// <param name="action">Action performed on visited nodes. The method gets called with 1 parameter - the current node. 
		/// the handller should return true to visit the children of the node; otherwise its children are skipped.</param>
		public void PreOrder(Func<TreeNode<T>, bool> action)
		{
			// The callback returns false to prune that node's children from the walk.
			var q = new Queue<TreeNode<T>>();
			foreach (var n in this.Nodes)
			{
				q.Enqueue(n);
			}

			while (q.Count > 0)
			{
				var node = q.Dequeue();
				if (action(node))
				{
					foreach (var n in node.Nodes)
					{
						q.Enqueue(n);
					}
				}
			}
		}

		public void PostOrder(Action<T> action)
		{
			foreach (var node in this.Nodes)
			{
				_postOrderAction(node, action);
			}
		}

		/// <summary>
		/// Performs recursive post order traversal starting on the specified node and visiting it's 
		/// children first
		/// </summary>
		/// <param name="node"></param>
		/// <param name="action"></param>
		private void _postOrderAction(TreeNode<T> node, Action<T> action)
		{
			foreach (var child in node.Nodes)
			{
				_postOrderAction(child, action);
			}
			action(node.Data);
		}

		/// <summary>
		/// Only the roots of both trees are added by reference; their children are not indexed in
		/// the result, and a root of the other tree whose data matches one from this tree is
		/// dropped.
		/// </summary>
		public Tree<T> Merge(Tree<T> other)
		{
			var tree = new Tree<T>();
			foreach (var node in this.Nodes)
			{
				tree.AddNode(null, node);
			}

			if (other == null)
				return tree;
			
			foreach (var node in other.Nodes)
			{
				tree.AddNode(null, node);
			}
			return tree;
		}

		/// <summary>
		/// Sorts the specific sequence by using level-order
		/// </summary>
		/// <typeparam name="TKey">Type of key values</typeparam>
		/// <param name="items">Items to sort</param>
		/// <param name="keySelector">A function to extract a key from each tree element</param>
		/// <param name="comparer">Optional key comparer</param>
		/// <returns>List with sorted items representing the 2D traversal of the tree</returns>
		public List<T> Sort<TKey>(IEnumerable<T> items, Func<T, TKey> keySelector, IEqualityComparer<TKey> comparer = null)
		{
			Dictionary<TKey, T> dict;
			if (comparer != null)
			{
				dict = new Dictionary<TKey, T>(comparer);
			}
			else
			{
				dict = new Dictionary<TKey, T>();
			}
			foreach (var item in items)
			{
				dict[keySelector(item)] = item;
			}

			var sortedItems = new List<T>();
			this.PreOrder((current) =>
					{
						TKey key = keySelector(current);
						T sortedItem;
						if (dict.TryGetValue(key, out sortedItem))
						{
							sortedItems.Add(sortedItem);
						}
					});
			return sortedItems;
		}

		/// <summary>
		/// Returns flatten enumeration of all nodes in the tree by using level-order
		/// </summary>
		/// <returns></returns>
		public List<T> ToList()
		{
			var items = new List<T>();
			this.PreOrder(c => items.Add(c));
			return items;
		}

		/// <summary>
		/// Returns flatten enumeration of all nodes in the tree
		/// </summary>
		/// <returns></returns>
		public IEnumerable<T> Flatten()
		{
			// Order follows the dictionary, not the tree.
			return Index.Values.Select(node => node.Data);
		}

		/// <summary>
		/// Two passes: every node is created first so that a parent listed after its child can
		/// still be found.
		/// </summary>
		public static Tree<T> BuildHierarchy<TKey>(IEnumerable<T> items, Func<T, TKey> keySelector, Func<T, TKey> parentKeySelector, IEqualityComparer<TKey> comparer = null)
		{
			Dictionary<TKey, TreeNode<T>> dict;
			if (comparer != null)
			{
				dict = new Dictionary<TKey, TreeNode<T>>(comparer);
			}
			else
			{
				dict = new Dictionary<TKey, TreeNode<T>>();
			}
			foreach (var item in items)
			{
				dict[keySelector(item)] = new TreeNode<T>(item);
			}

			var tree = new Tree<T>();
			foreach (var item in items)
			{
				var node = dict[keySelector(item)];
				TreeNode<T> parent;
				// A missing parent key leaves parent null and the item becomes a root; duplicate
				// keys share one node, added only once.
				dict.TryGetValue(parentKeySelector(item), out parent);
				tree.AddNode(parent, node);
			}
			return tree;

		}
	}

	public class TreeNode<T>
	{
		private T _data;
		private TreeNodeCollection<T> _nodes;
		private TreeNode<T> _parent;
		public TreeNode(T data)
		{
			this.Data = data;
			this.Nodes = new TreeNodeCollection<T>();
		}

		public T Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		public TreeNodeCollection<T> Nodes
		{
			get
			{
				return _nodes;
			}
			private set
			{
				_nodes = value;
			}
		}

		public TreeNode<T> Parent
		{
			get
			{
				return _parent;
			}
			internal set
			{
				_parent = value;
			}
		}
		/// <summary>
		/// Zero for a root; computed by walking up to the root on each call.
		/// </summary>
		public int Level
		{
			get
			{
				var parent = this.Parent;
				if (parent == null)
					return 0;
				return 1 + parent.Level;
			}
		}

		/// <summary>
		/// True for any ancestor, not just the direct parent, because the search climbs the parent
		/// chain.
		/// </summary>
		public bool IsParentOf(TreeNode<T> node)
		{
			if (node == null)
				return false;
			if (node.Parent == this)
				return true;
			else
				return IsParentOf(node.Parent);
		}

		/// <summary>
		/// Writes this node then its descendants depth-first and returns the next free slot, e.g. a
		/// node with two leaf children at start 0 fills 0 to 2 and returns 3.
		/// </summary>
		public int CopyTo(T[] arr, int startIndex)
		{
			arr[startIndex] = this.Data;
			var index = startIndex + 1;
			if (this.Nodes != null)
				foreach (var node in Nodes)
				{
					index = node.CopyTo(arr, index);
				}
			return index;
		}
	}


	public class TreeNodeCollection<T> : List<TreeNode<T>>
	{
		public TreeNodeCollection()
		{
		}
	}

	
	/// <summary>
	/// Allows to control the tree/graph traversal flow
	/// </summary>
	public class TreeLoopContext
	{
		/// <summary>
		/// Returns a value indicating whether thw handler called the Break method to cancel the tree/graph traversal
		/// </summary>
		public bool IsCancelled { get; private set; }

		/// <summary>
		/// Returns a value indicating whether the callback called the Continue method to skip the traversal of the children of the current node
		/// </summary>
		public bool Skip { get; internal set; }

		/// <summary>
		/// Causes the algorithm to cancel the entire loop
		/// </summary>
		public void Break()
		{
			IsCancelled = true;
		}

		/// <summary>
		/// Causes the loop to skip the children objects of the current node
		/// </summary>
		public void Continue()
		{
			Skip = true;
		}
}
}
