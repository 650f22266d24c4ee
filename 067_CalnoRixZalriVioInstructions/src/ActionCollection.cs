/*
 * Keeps a tree of actions. Each collection holds its children in a bindable list and an id-keyed
 * index, both changed under one lock, and gives each child a comma-separated path of ancestor ids.
 * Status reports come in through UpdateStatus with a full path: the first id after this
 * collection's own path picks the direct child, whose progress is merged in, and a child that
 * reaches Done is passed to OnChildDone. SyncedProcedure runs children one at a time in execution
 * order, chaining each to the next by path and stopping after an error. ASyncProcedure starts them
 * all and finishes when its set of pending ids is empty.
 */
#region Using Statements
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.ServiceModel;
    
    using CalnoRix.General;
    using CalnoRix.Reflection;
#endregion

namespace CalnoRix.ZalriVio.Instructions
{
    #region Abstract Class ActionCollection

    /// <summary>
    /// Represents a collection of actions.
    /// </summary>        
    public abstract class ActionCollection : paAction
    {
        /// <summary>
        /// Starts execution of procedure.
        /// </summary>
        public abstract void Start();


        /// <summary>
        /// Makes UpdateStatus read a child's old progress, apply the report, add the delta and set
        /// the done flag as one step, so two concurrent reports for one child cannot both add the
        /// same delta.
        /// </summary>
        private object updateStatusGuard = new object();

        /// <summary>
        /// Actions related to the current (parent) procedure.
        /// </summary>
        public BindingList<paAction> Actions { get; set; }

        /// <summary>
        /// Maps ActionId to direct child; it is also the lock object that keeps Actions and this
        /// index in step.
        /// </summary>
        protected Dictionary<string, paAction> actionIndex;
        /// <summary>
        /// Sends leaf actions for execution; it may be null on nested collections, and
        /// GetActionManager then looks it up on the ancestors.
        /// </summary>
        protected ISendActions consoleActionManager;


        protected ActionCollection() 
        {
            // The fresh Guid string becomes the last segment of this collection's path.
            ActionId = Guid.NewGuid().ToString();
            Actions = new BindingList<paAction>();
            actionIndex = new Dictionary<string, paAction>();
        }

        public ActionCollection(ISendActions consoleActionManager)
            : this()
        {
            this.consoleActionManager = consoleActionManager;
        }

        public ActionCollection(ISendActions consoleActionManager, ActionCollection Parent)
            : this(consoleActionManager)
        {
            if (Parent != null)
            {
                // For example, a parent path "A" and an id "B" give the path "A,B"; a root's path
                // is its own id.
                this.sPath = Parent.sPath + "," + ActionId;
            }
            else
            {
                this.sPath = ActionId;
            }
            this.Parent = Parent;
        }
        /// <summary>
        /// Add action to collection.
        /// </summary>
        /// <param name="oAction"></param>
        public void Add(paAction oAction)
        {
            // The index is filled before the list, so a duplicate ActionId makes Dictionary.Add
            // throw before the list changes.
            lock (actionIndex)
            {
                actionIndex.Add(oAction.ActionId, oAction);

                Actions.Add(oAction);
            }
            // GetChildFromPath finds a child only if its path begins with this collection's path
            // followed by a comma.
            oAction.SetPath(this.sPath);
            // The first child added while this collection has no description supplies one; after
            // that, this collection's description overwrites each new child's.
            if (string.IsNullOrEmpty(sOperationDescription))
            {
                sOperationDescription = oAction.sOperationDescription;
            }
            else
            {
                oAction.sOperationDescription = this.sOperationDescription;
            }

            // The Parent link lets the child report its status to this collection through
            // UpdateStatus.
            oAction.Parent = this;
        }

        public void Remove(paAction oAction)
        {
            lock (actionIndex)
            {
                // An id that is not in the index is ignored and does not throw.
                if (!actionIndex.ContainsKey(oAction.ActionId))
                    return;

                actionIndex.Remove(oAction.ActionId);
                Actions.Remove(oAction);
            }
        }

        public void Clear()
        {
            lock (actionIndex)
            {
                Actions.Clear();
                actionIndex.Clear();
            }
        }

        /// <summary>
        /// Returns a snapshot taken under the lock, so callers can iterate it while other threads
        /// add or remove children.
        /// </summary>
        public paAction[] ToArray()
        {
            paAction[] oArray;
            lock (actionIndex)
            {
                oArray = new paAction[Actions.Count];
                Actions.CopyTo(oArray, 0);
            }
            return oArray;
        }


        /// <summary>
        /// Updates the execuation status of procedure.
        /// </summary>
        /// <param name="other">The action.</param>
        public override void UpdateStatus(paAction other)
        {
            // A report for a grandchild resolves to the direct child collection, and that child's
            // own UpdateStatus override repeats the lookup one level down.
            paAction oAction = GetChildFromPath(other.sPath);
            if (oAction == null)
                return;

            int iOldProgress;
            lock (updateStatusGuard)
            {
                // Once a child's Done has been handled, any later report for it is dropped.
                if (oAction.ActionDoneHandled)
                    return;
                iOldProgress = oAction.iProgress;
                oAction.UpdateStatus(other);
                // Only the change is passed on; a child moving from 20 to 60 passes 40.
                UpdateProgress(oAction.iProgress - iOldProgress);

                // in order to make sure this is handled only once..
                if (oAction.eExecutionStatus == eActionState.Done)
                    oAction.ActionDoneHandled = true;
            }

            // OnChildDone runs outside the lock, so handlers and the starting of the next child do
            // not hold the lock.
            if (oAction.eExecutionStatus == eActionState.Done)
                OnChildDone(oAction);

            FireStatusUpdated();
        }

        /// <summary>
        /// Array.Sort is not stable, so children with equal iExecutionOrder have no fixed relative
        /// order.
        /// </summary>
        protected paAction[] SortActions()
        {
            paAction[] oActions = ToArray();
            Array.Sort<paAction>(oActions, CompareExecutionOrder);
            return oActions;
        }

        protected paAction GetChildFromPath(string sActionPath)
        {

            // For example, with sPath "R" the path "R,C,G" leaves "C,G", and "C" is looked up,
            // which is the direct child containing G. This collection's own path, paths outside
            // it, null and empty all give null.
            if (string.IsNullOrEmpty(sActionPath) || !sActionPath.StartsWith(sPath + ","))
                return null;

            string sAction = sActionPath.Substring(sPath.Length + 1);
            string[] sActionList = sAction.Split(',');

            if (sActionList == null || sActionList.Length == 0)
            {
                return null;
            }

            paAction oChildInProgress = null;
            actionIndex.TryGetValue(sActionList[0], out oChildInProgress);
            return oChildInProgress;
        }

        /// <summary>
        /// Error and CompleteWithError from a child both set Error here. Success and None change
        /// nothing.
        /// </summary>
        protected virtual void UpdateStatusByChildStatus(paAction oAction)
        {
            bool bLog = false;
            switch (oAction.eResult)
            {
                case eActionResult.Warning:
                    if (eResult != eActionResult.Success)
                        eResult = eActionResult.Warning;
                    bLog = true;
                    break;
                case eActionResult.Error:
                    eResult = eActionResult.Error;
                    bLog = true;
                    break;
                case eActionResult.CompleteWithError:
                    eResult = eActionResult.Error;
                    bLog = true;
                    break;
            }

            // The child's message overwrites this collection's message and is also added to the
            // log.
            if (bLog && !String.IsNullOrEmpty(oAction.sMessage))
            {
                sMessage = oAction.sMessage;
                AddToMessageLog(sMessage);
            }
        }

        /// <summary>
        /// Nested collections skip the handler and notifications, because their own OnChildDone
        /// already ran them for their leaves.
        /// </summary>
        protected virtual void OnChildDone(paAction oAction)
        {
            UpdateStatusByChildStatus(oAction);
            try
            {
                if (!(oAction is ActionCollection))
                {
                    ActionEventHandler oActionEventHandler = InstructionFactory.CreateFactory().GetActionEventHandler(oAction.InstructionId);
                    if (oActionEventHandler != null)
                        oActionEventHandler.OnActionDone(oAction);

                    if (oAction.eResult == eActionResult.Error)
                    {
                        InstructionFactory.CreateFactory().NotifyAtomicActionEndedWithError(oAction);
                    }
                }
            }
            catch (Exception e)
            {
                // If the handler or notifier throws, the child and this collection are both marked
                // Error and the exception text is recorded.
                oAction.eResult = eActionResult.Error;
                oAction.ExceptionDescription = sxEventLog.GetExceptionDescription(e);
                eResult = eActionResult.Error;
                sMessage = sxDebug.GetRecursiveException(e);
                AddToMessageLog(sMessage);
                InstructionFactory.CreateFactory().NotifyAtomicActionEndedWithError(oAction);
            }


        }

        /// <summary>
        /// Update parent's execution progress.
        /// </summary>
        /// <param name="childProgress"></param>
        protected void UpdateProgress(int childProgress)
        {
            // Rounds the child's share up to a whole number. With 3 children, a delta of 40 gives
            // 13.33, then 14.33, which becomes 14; a delta of 30 gives exactly 10. The total is
            // capped at 100.
            float fInc = ((float)childProgress / (float)Actions.Count);
            if (fInc % 1 != 0)
                fInc++;
            iProgress = Math.Min(iProgress + (int)fInc, 100);
        }

        private int CompareExecutionOrder(paAction x, paAction y)
        {
            return x.iExecutionOrder.CompareTo(y.iExecutionOrder);
        }


        /// <summary>
        /// Returns the direct child on that path, not the deepest node the path names.
        /// </summary>
        public paAction this[string Path]
        {
            get
            {
                return GetChildFromPath(Path);
            }
        }

        /// <summary>
        /// Handle the situation that there is nothing to run.
        /// </summary>
        protected void HandleEmptyProcedureExecution()
        {
            // Any result already set, other than None, is kept. The finish is then reported to the
            // parent as a child update, or fired here when there is no parent.
            eExecutionStatus = eActionState.Done;
            iProgress = 100;
            if (eResult == eActionResult.None)
                eResult = eActionResult.Success;

            if (Parent != null)
            {
                Parent.UpdateStatus(this);
            }
            else
                FireStatusUpdated();
        }

        /// <summary>
        /// After this collection's own path changes, every descendant is moved under it again,
        /// recursively.
        /// </summary>
        internal override void SetPath(string parentPath)
        {
            base.SetPath(parentPath);
            foreach (paAction oChild in ToArray())
                oChild.SetPath(this.sPath);
        }


        /// <summary>
        /// Each child is cloned and added through Add, so the clone's index, child paths,
        /// descriptions and Parent links are all set.
        /// </summary>
        public override paAction Clone()
        {
            ActionCollection oClone = (ActionCollection)base.Clone();
            foreach (paAction oChild in ToArray())
                oClone.Add(oChild.Clone());
            return oClone;
        }

        /// <summary>
        /// Nested collections are always cloned recursively; leaf children are copied, and passed
        /// to the callback, only when a callback is given, so a null callback leaves leaves out.
        /// </summary>
        protected ActionCollection Clone(ActionCloneCallBack callbak)
        {
            ActionCollection oClone = (ActionCollection)base.Clone();
            foreach (paAction oChild in ToArray())
            {
                if (oChild is ActionCollection)
                {
                    oClone.Add(((ActionCollection)oChild).Clone(callbak));
                    continue;
                }

                if (callbak != null)
                {
                    paAction oCloneChild = oChild.Clone();
                    callbak(oCloneChild);
                    oClone.Add(oCloneChild);
                    continue;
                }
            }
            return oClone;
        }
        /// <summary>
        /// Returns a clone holding only the branch down to path. For "R,C,G" under "R", a
        /// collection C is extracted recursively around G. A path equal to this one returns a full
        /// clone, and an unrelated path returns an empty shell.
        /// </summary>
        public virtual ActionCollection ExtractSubTree(string path, ActionCloneCallBack callbak)
        {
            ActionCollection oClone = (ActionCollection)base.Clone();
            if (path == this.sPath)
            {
                return Clone(callbak);
            }
            paAction oChild = GetChildFromPath(path);

            if (oChild != null)
            {
                if (oChild is ActionCollection)
                {
                    oClone.Add(((ActionCollection)oChild).ExtractSubTree(path, callbak));
                }
                else
                {
                    paAction oCloneChild = oChild.Clone();
                    if (callbak != null)
                        callbak(oCloneChild);
                    oClone.Add(oCloneChild);
                }
            }
            return oClone;
        }


        /// <summary>
        /// The clone receives the manager resolved through the ancestors, so it can still send
        /// actions without a parent.
        /// </summary>
        protected override paAction CreateCloneInstance()
        {
            ActionCollection oClone = (ActionCollection)base.CreateCloneInstance();
            oClone.consoleActionManager = GetActionManager();
            return oClone;
        }



        /// <summary>
        /// Walks up the Parent chain until it finds a collection with a manager; it returns null if
        /// none has one.
        /// </summary>
        protected ISendActions GetActionManager()
        {
            ISendActions mgr = consoleActionManager;
            if (mgr == null && Parent != null)
            {
                return Parent.GetActionManager();
            }
            return mgr;
        }


        /// <summary>
        /// Aborts unfinished leaf actions whose target agent equals clientId, ignoring case, in
        /// this collection and all nested ones, and returns them. Children that are already Done,
        /// nested collections included, are skipped.
        /// </summary>
        protected virtual List<paAction> AbortAllActionsFrom(string clientId, string reason)
        {
            List<paAction> aborded = new List<paAction>();

            foreach (paAction oChild in ToArray())
            {
                if (oChild.eExecutionStatus == eActionState.Done)
                    continue;

                if (oChild is ActionCollection)
                {
                    aborded.AddRange(((ActionCollection)oChild).AbortAllActionsFrom(clientId, reason));
                    continue;
                }

                if (string.Compare(clientId, oChild.sTargetAgent, true) == 0)
                {
                    oChild.AbortExecution(reason);
                    aborded.Add(oChild);
                }
            }

            return aborded;
        }


        /// <summary>
        /// An empty collection is not a single operation.
        /// </summary>
        public override bool IsSingleOperation()
        {
            paAction[] children = ToArray();
            // This is a "single operation" action if it has only one child, and this child is also single operation action
            return children.Length == 1 && children[0].IsSingleOperation();
        }
    }
    #endregion

    #region Class SyncedProcedure
    /// <summary>
    /// Handles a collection of actions sent and run synchronously.
    /// </summary>            
    public class SyncedProcedure : ActionCollection
    {
        // Executing action in the collection
        string sNextChildToRun;

        public SyncedProcedure()
        {
        }

        public SyncedProcedure(ISendActions consoleActionManager, ActionCollection Parent)
            : base(consoleActionManager, Parent)
        {
        }

        /// <summary>
        /// Runs procedure
        /// </summary>
        public override void Start()
        {
            // Chains each child to the next by path: with orders 1, 2, 3, A points to B and B
            // points to C. The last child is not given a next action here.
            sNextChildToRun = string.Empty;
            paAction[] oActions = SortActions();
            for (int i = 0; i < oActions.Length - 1; i++)
            {
                oActions[i].sNextAction = oActions[i + 1].sPath;
            }
            //if there are any executable actions in the collection
            if (oActions.Length > 0)
                sNextChildToRun = oActions[0].sPath;

            // For an empty collection the name stays empty, the lookup gives null, and the
            // collection completes at once.
            paAction oFirstChild = GetChildFromPath(sNextChildToRun);
            if (oFirstChild != null)
            {
                if (oFirstChild is ActionCollection)
                {
                    ((ActionCollection)oFirstChild).Start();
                }
                else
                {
                    consoleActionManager.SendAction(oFirstChild);
                }
            }
            else
            {
                HandleEmptyProcedureExecution();
            }
        }

        /// <summary>
        /// Handles the event of returning action.
        /// </summary>
        /// <param name="oAction">The action to handle.</param>
        protected override void OnChildDone(paAction oAction)
        {
            // The base call runs first, so this child's error is already in eResult when the next
            // step is chosen.
            base.OnChildDone(oAction);

            // In synchronized procudure, the procedure is completed as far as an action failed.
            if (eResult == eActionResult.Error)
                sNextChildToRun = null;
            else
                sNextChildToRun = oAction.sNextAction;


            // A null result, after an error or after the last child, completes this collection;
            // Success is set only if no result was recorded.
            paAction oChildNext = GetChildFromPath(sNextChildToRun);
            if (oChildNext == null)
            {
                eExecutionStatus = eActionState.Done;
                iProgress = 100;
                if (eResult == eActionResult.None)
                    eResult = eActionResult.Success;
            }
            else
            {
                if (oChildNext is ActionCollection)
                {
                    ((ActionCollection)oChildNext).Start();
                }
                else
                {
                    consoleActionManager.SendAction(oChildNext);
                }
            }
        }
    }

    #endregion

    #region Class ASyncProcedure
    /// <summary>
    /// Handles a collection of actions sent and run asynchronously.
    /// </summary>
    public class ASyncProcedure : ActionCollection
    {

        /// <summary>
        /// Holds the ids of children not yet finished; the key and the value are both the ActionId.
        /// </summary>
        protected StringDictionary _inProgressProcedures = new System.Collections.Specialized.StringDictionary();

        /// <summary>
        /// Becomes true once any child has succeeded.
        /// </summary>
        bool _oneSucess = false;

        public ASyncProcedure()
        {
        }

        public ASyncProcedure(ISendActions consoleActionManager, ActionCollection Parent)
            : base(consoleActionManager, Parent)
        {
            PropertyBag = new ActionPropertyBag();
        }

        /// <summary>
        /// Runs procedure
        /// </summary>
        public override void Start()
        {
            //Initial the execution progress. 
            lock (_inProgressProcedures)
            {
                // Every id is recorded before any child starts, so a child that finishes during
                // startup cannot empty the set early; the Monitor lock is re-entrant for the same
                // thread.
                _inProgressProcedures.Clear();
                paAction[] oActions = ToArray();
                foreach (paAction oAction in oActions)
                {
                    _inProgressProcedures.Add(oAction.ActionId, oAction.ActionId);
                }
                // Runs procedure
                if (_inProgressProcedures.Count > 0)
                {
                    foreach (paAction oAction in ToArray())
                    {
                        if (oAction is ActionCollection)
                        {
                            ((ActionCollection)oAction).Start();
                        }
                        else
                        {
                            consoleActionManager.SendAction(oAction);
                        }
                    }
                }
                else
                {
                    HandleEmptyProcedureExecution();
                }
            }
        }

        /// <summary>
        /// Handles the event of returning action.
        /// </summary>
        /// <param name="oAction">The action to handle.</param>
        protected override void OnChildDone(paAction oAction)
        {
            base.OnChildDone(oAction);

            // With A Success and B Error, B's Error becomes CompleteWithError. A later Error child
            // sets Error in the base call, and it becomes CompleteWithError again here.
            _oneSucess |= (oAction.eResult == eActionResult.Success);
            if (eResult == eActionResult.Error)
                if (_oneSucess)
                    eResult = eActionResult.CompleteWithError;


            // Remove the finished action.
            lock (_inProgressProcedures)
            {
                // A repeated Done for a child already removed returns without changing completion.
                if (!_inProgressProcedures.ContainsKey(oAction.ActionId))
                    return;

                _inProgressProcedures.Remove(oAction.ActionId);
            }

            // The collection completes when the last pending id is removed.
            if (_inProgressProcedures.Count == 0)
            {
                eExecutionStatus = eActionState.Done;
                iProgress = 100;
                if (eResult == eActionResult.None)
                    eResult = eActionResult.Success;
            }
        }
    }

    #endregion

    /// <summary>
    /// Holds the records an instruction operation was selected for.
    /// </summary>
    public abstract class InstructionOperationDescriptor
    {
        public InstructionOperationDescriptor(IEnumerable selectedRecords)
        {
            SelectedRecords = selectedRecords;
        }

        public IEnumerable SelectedRecords { get; private set; }
    }
}
