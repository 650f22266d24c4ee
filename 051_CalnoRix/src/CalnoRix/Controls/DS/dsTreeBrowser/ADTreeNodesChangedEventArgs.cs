using System;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Tree;
using DevComponents.AdvTree;

namespace CalnoRix.Controls.DS.dsTreeBrowser
  {
  /// <summary>
  /// Represents AD tree nodes change event arguments.
  /// </summary>
  public class ADTreeNodesChangedEventArgs : EventArgs
    {
    /// <summary>
    /// <see cref="CalnoRix.Controls.DS.sxADNode"/> that changes in tree.
    /// </summary>
    public readonly sxADNode oNode;

    /// <summary>
    /// <c>True</c> if node is added and <c>false</c> if it is removed from tree.
    /// </summary>
    public readonly bool bAdded;

    /// <summary>
    /// Initializes new instance of <see cref="CalnoRix.Controls.DS.dsTreeBrowser.ADTreeNodesChangedEventArgs"/> class.
    /// </summary>
    /// <param name="oNode"><see cref="CalnoRix.Controls.DS.sxADNode"/> that changes in tree.</param>
    /// <param name="bAdded"><c>True</c> if node is added and <c>false</c> if it is removed from tree.</param>
    internal ADTreeNodesChangedEventArgs(sxADNode oNode, bool bAdded) : base()
      {
      // Both fields are readonly, so a handler sees the node and the direction of the change
      // exactly as they were when the event was raised.
      this.oNode = oNode;
      // False means the node was removed from the tree, so handlers should not assume it is still
      // attached.
      this.bAdded = bAdded;
      } // end of constructor
    } // end of class ADTreeNodesChangedEventArgs
  } // end of namespace CalnoRix.Controls.DS.dsTreeBrowser
