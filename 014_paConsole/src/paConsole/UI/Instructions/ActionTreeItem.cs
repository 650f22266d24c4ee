/*
 * Wraps one paAction as a node of an actions tree model and exposes the action's title,
 * description, message, status image and progress for display. The constructor subscribes to the
 * action's StatusUpdated event, so every status change calls the model's NodesHandler with this
 * node. Parent links are kept per node, and GetPath climbs them to build a TreePath ordered from
 * the root down. ProgressInfo is a single object per node that is refreshed on every read, with
 * its colour chosen from the action's result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalnoRix.ZalriVio.Instructions;
using ZalriVio.Controls.Tree;

namespace paConsole.UI.Instructions
{
    public class ActionTreeItem
    {
        private paAction _Action;
        /// <summary>
        /// Null for a root node. Only the three-argument constructor sets it, and GetPath and
        /// GetParentPath walk along it.
        /// </summary>
        private ActionTreeItem _ParentNode;
        private ActionsTreeModel _Model;
        /// <summary>
        /// Created once per node; the ProgressInfo getter overwrites its fields on each read
        /// instead of allocating a new object.
        /// </summary>
        private ProgressInfo _ProgressInfo;
        // -------------------------------------------------

        public ActionTreeItem(paAction Action, ActionsTreeModel oModel)
        {
            _Action = Action;
            _Model = oModel;

            // An Operation gets a back-reference to the node that displays it.
            if (_Action is Operation)
            {
                ((Operation)_Action).Node = this;
            }
            _ProgressInfo = new ProgressInfo();

            // Status changes are forwarded to the model with this node as the argument, so the
            // model can find the node to refresh.
            _Action.StatusUpdated += new EventHandler(this.OnStatusUpdated);
        }
        
        public ActionTreeItem(paAction Action, ActionsTreeModel oModel, ActionTreeItem parent)
            : this(Action, oModel)
        {
            this._ParentNode = parent;
        }

        private void OnStatusUpdated(object sender, EventArgs e)
        {
            this._Model.NodesHandler(this);
        }

        public string Title
        {
            get
            {
                return _Action.Title;
            }
        }

        public string Description
        {
            get
            {
                return this._Action.Description;
            }
        }

        public System.Drawing.Image TypeImage
        {
            get
            {
                return null;
            }
        }

        public System.Drawing.Image Status
        {
            get
            {
                return this._Model.getImage(this._Action);
            }
        }

        public string Message
        {
            get
            {
                return this._Action.sMessage;
            }
        }

        public ProgressInfo ProgressInfo
        {
            get
            {
                Color oColor = Color.White;

                // Warning and CompleteWithError both give goldenrod. Error gives red interpolated
                // with white at 0.15. Every other result, including success, gives chartreuse
                // interpolated with black at 0.15, so the initial White is always replaced.
                switch(this._Action.eResult)
                {
                    case eActionResult.Warning:
                        oColor = Color.Goldenrod;
                        break;
                    case eActionResult.CompleteWithError:
                        oColor = Color.Goldenrod;
                        break;
                    case eActionResult.Error:

                        oColor = PaintUtils.InterpolateColors(Color.Red, Color.White, 0.15f);
                        break;
                    default:
                        oColor = PaintUtils.InterpolateColors(Color.Chartreuse, Color.Black, 0.15f);
                        break;

                }


                // The same instance is mutated, so a caller that kept an earlier reference sees
                // these new values too.
                _ProgressInfo.Color = oColor;
                _ProgressInfo.Progress = this._Action.iProgress;
                _ProgressInfo.Message = this._Action.sMessage;

                return _ProgressInfo;
            }
        }

        public bool IsLeaf
        {
            get
            {
                // Any ActionCollection has children and is not a leaf; a null action also gives
                // false.
                return (_Action != null) && (_Action is ActionCollection == false);
            }
        }

        public string sActionPath
        {
            get
            {
                return this._Action.sPath;
            }
        }

        public paAction Action
        {
            get 
            {
                return this._Action;
            }
        }

        public TreePath GetPath()
        { 
            // Do a climb to the root, then convert to an array, then convert to a treepath :)
            Stack<ActionTreeItem> oParentStack = new Stack<ActionTreeItem>();
            ActionTreeItem oCurrent = this;
            while (oCurrent != null)
            {
                oParentStack.Push(oCurrent);
                oCurrent = oCurrent._ParentNode;
            }

            object[] oItems = oParentStack.ToArray();

            TreePath oPath = new TreePath(oItems);
            return oPath;
        }

        internal ZalriVio.Controls.Tree.TreePath GetParentPath()
        {
            // A root node has no parent, so its parent path is TreePath.Empty.
            if(this._ParentNode ==null)
                return TreePath.Empty;

            return this._ParentNode.GetPath();
        }

        /// <summary>
        /// Only collections can map to 1 to 3, and Operation is tested before the procedure types.
        /// A collection that matches none of the three falls through to 0 and is shown as "Action".
        /// </summary>
        private int GetActionType()
        {
            if (_Action is ActionCollection)
            {
                if (_Action is Operation)
                    return 3;
                if (_Action is ASyncProcedure)
                    return 2;
                if (_Action is SyncedProcedure)
                    return 1;

            }
            return 0;
        }

        public string ActionType
        {
            get 
            {
                switch(this.GetActionType())
                {
                    case 0:
                        return "Action";
                    case 1:
                        return "Procedure";
                    case 2:
                        return "Asynchronous Procedure";
                    case 3:
                        return "Operation";
                    default:
                        return string.Empty;
                }
            }
        }

        
    }
}
