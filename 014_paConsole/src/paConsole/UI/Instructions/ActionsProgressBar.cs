/*
 * Shows a strip of ProgressButtons, one per tracked action, laid out left to right with the newest
 * first. Display order is held in a linked list, lookup by ActionId in a dictionary, and each
 * button's Tag holds its own list node so Remove and Clear can reach it directly. A new button
 * starts at zero width and a 100 ms UI timer widens it over 500 ms, re-laying out the row on each
 * tick. An action that finishes with Success is removed five seconds later through the engine's
 * MultiTaskTimer, which Init supplies. Expanded shows or hides the strip by changing Height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using CalnoRix.General.Timers;
using CalnoRix.Services;

namespace paConsole.UI.Instructions
{
    public class ActionsProgressBar : GroupPanel
    {
        /// <summary>
        /// Assigned only by Init; oProgress_ActionStatusChanged uses it to schedule delayed
        /// removals, so Init must run before any action completes successfully.
        /// </summary>
        private MultiTaskTimer oMultiTaskTimer = null;

        private System.Windows.Forms.Panel pnlGoTo;
        private DevComponents.DotNetBar.LabelX lblGoTo;
        private DevComponents.DotNetBar.ButtonX btnClose;
        private System.Windows.Forms.PictureBox picGoTo;
        private System.Windows.Forms.Timer uiAnimationTimer;
        private System.ComponentModel.IContainer components;

        public ActionsProgressBar()
        {
            InitializeComponent();

            // Looked up once at construction; Remove hands removed Operations back to this
            // manager.
            _ActionManager = ServiceDirector.TryGetService<paConsoleEngine>().ActionManager;
        }

        internal void Init(ZalriVioUIManager oUIManager)
        {
            this.oMultiTaskTimer = oUIManager.Engine.MultiTaskTimer;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.uiAnimationTimer = new System.Windows.Forms.Timer(this.components);
            this.pnlGoTo = new System.Windows.Forms.Panel();
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.lblGoTo = new DevComponents.DotNetBar.LabelX();
            this.picGoTo = new System.Windows.Forms.PictureBox();
            // 
            // ActionsProgressBar
            // 
            this.Text = "";
            this.DrawTitleBox = false;
            this.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.CanvasColor = System.Drawing.SystemColors.Control;
            this.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.Style.BackColorGradientAngle = 90;
            this.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.Style.BorderBottomWidth = 1;
            this.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.Style.BorderLeftWidth = 1;
            this.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.Style.BorderRightWidth = 1;
            this.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.Style.BorderTopWidth = 1;
            this.Style.CornerDiameter = 4;
            this.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlGoTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picGoTo)).BeginInit();
            this.Controls.Add(this.pnlGoTo);
            // 
            // pnlGoTo
            // 
            this.pnlGoTo.BackColor = System.Drawing.Color.Transparent;
            this.pnlGoTo.Controls.Add(this.picGoTo);
            this.pnlGoTo.Controls.Add(this.btnClose);
            this.pnlGoTo.Controls.Add(this.lblGoTo);
            this.pnlGoTo.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlGoTo.Location = new System.Drawing.Point(759, 0);
            this.pnlGoTo.Name = "pnlGoTo";
            this.pnlGoTo.Size = new System.Drawing.Size(150, 44);
            this.pnlGoTo.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnClose.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(128, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(18, 18);
            this.btnClose.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Center;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "X";
            // 
            // lblGoTo
            // 
            this.lblGoTo.AutoSize = true;
            this.lblGoTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblGoTo.Location = new System.Drawing.Point(45, 19);
            this.lblGoTo.Name = "lblGoTo";
            this.lblGoTo.Size = new System.Drawing.Size(71, 13);
            this.lblGoTo.TabIndex = 0;
            this.lblGoTo.Text = "Go to Actions";
            this.lblGoTo.Visible = false;
            // 
            // picGoTo
            // 
            this.picGoTo.Location = new System.Drawing.Point(3, 13);
            this.picGoTo.Name = "picGoTo";
            this.picGoTo.Size = new System.Drawing.Size(37, 24);
            this.picGoTo.TabIndex = 2;
            this.picGoTo.TabStop = false;
            // 
            // uiAnimationTimer
            // 
            this.uiAnimationTimer.Tick += new System.EventHandler(this.uiAnimationTimer_Tick);
            this.uiAnimationTimer.Interval = 100;
            this.uiAnimationTimer.Enabled = false;
            this.pnlGoTo.ResumeLayout(false);
            this.pnlGoTo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picGoTo)).EndInit();
        }

        #region generic  member field

        private object m_vLock = new object();

        /// <summary>
        /// Full size of a grown button. Expanded uses its height plus 10 for the strip height.
        /// </summary>
        private Size _ItemSize = new Size(180, 22);
        /// <summary>
        /// Display order: the first node is the leftmost button, placed at X = 3.
        /// </summary>
        private LinkedList<ProgressButton> _ItemsList = new LinkedList<ProgressButton>();
        /// <summary>
        /// Keyed by ActionId. Dictionary.Add throws ArgumentException if the same ActionId is added
        /// twice.
        /// </summary>
        private Dictionary<string, ProgressButton> _ItemsDictionary = new Dictionary<string, ProgressButton>();
        /// <summary>
        /// Buttons whose grow animation has not finished; the timer tick drains this list and stops
        /// itself when it is empty.
        /// </summary>
        private List<ProgressButton> _animationItems = new List<ProgressButton>();
        private readonly ConsoleActionManager _ActionManager;

        public Size ItemsSize
        {
            get { return _ItemSize; }
            set { _ItemSize = value; }
        }

        public void Add(paAction oAction, bool showOnlyOnError)
        {
            // When the helper returns true, the call is treated as rerouted with these same
            // arguments, and this invocation does nothing more.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { oAction, showOnlyOnError }))
                return;
            
            ProgressButton oProgress = new ProgressButton();
            oProgress.Name = oAction.ActionId;
            oProgress.CreatiionDate = DateTime.Now;
            // Zero width at first; uiAnimationTimer_Tick grows it to ItemsSize.Width.
            oProgress.Size =new Size(0, ItemsSize.Height);
            oProgress.Location = new Point(3, 3);
            oProgress.BindToAction(oAction, showOnlyOnError);
            oProgress.ActionStatusChanged +=oProgress_ActionStatusChanged;
            oProgress.Click +=oProgress_Click;
            oProgress.CloseButtonClick +=oProgress_CloseButtonClick;
            oProgress.BackColor=Color.Transparent;
            
            // The newest button goes to the front, and its Tag stores its list node for Remove and
            // Clear.
            _ItemsList.AddFirst(oProgress);
            oProgress.Tag = _ItemsList.First;
            _ItemsDictionary.Add(oAction.ActionId, oProgress);
            Controls.Add(oProgress);
            // Starting at First leaves the new button at X = 3 and shifts every older button to
            // its right.
            EnsureProgressLocations(_ItemsList.First);

            // The strip stays collapsed only when a showOnlyOnError action is the sole item. Any
            // other add, including a second showOnlyOnError action, expands it.
            if ((showOnlyOnError) && (this._ItemsDictionary.Count == 1))
                Expanded = false;
            else
                Expanded = true;
            this._animationItems.Add(oProgress);

            uiAnimationTimer.Enabled = true;

            // An action that is already Done is passed straight to the status handler, so a
            // finished success is still scheduled for removal. ShowInProgressOnlyOnError keeps its
            // default false here, so an error does not force the strip open on this path.
            if(oAction.eExecutionStatus == eActionState.Done)
            {

                ActionsProgressBar.ActionEventArgs oShowArgs = new ActionsProgressBar.ActionEventArgs();
                oShowArgs.oAction = oAction;
                oProgress_ActionStatusChanged(oProgress, oShowArgs);
            }
        }

        /// <summary>
        /// Lays out every button after oNode, keeping each Y and setting X to the previous button's
        /// right edge plus 6. With null it first snaps the head to X = 3. Example with width 180:
        /// head at 3, then 189, then 375.
        /// </summary>
        private void EnsureProgressLocations(LinkedListNode<ProgressButton> oNode)
        {
            if (oNode ==null)
            {
                if (_ItemsList.First ==null)
                    return;


                Point oPoint =_ItemsList.First.Value.Location;
                oPoint.X = 3;
                _ItemsList.First.Value.Location = oPoint;

                oNode =_ItemsList.First.Next;
            }
            else
                oNode = oNode.Next;

            int iMargin = 6;

            while ((oNode != null) &&( oNode.Value != null))
            {

                oNode.Value.Location =
                new Point(oNode.Previous.Value.Bounds.Right + iMargin, oNode.Value.Location.Y);

                oNode = oNode.Next;
            }
        }
        #endregion

        #region ProgressControl event Handler
        /// <summary>
        /// The close button on a single item removes that item's action through Remove.
        /// </summary>
        void oProgress_CloseButtonClick(object sender, EventArgs e)
        {
            ProgressButton oButton = sender as ProgressButton;
            if (oButton !=null)
                this.Remove(oButton.Action );
        }

        /// <summary>
        /// Only Operations respond. If the instruction factory supplies a report form for the
        /// operation's instruction, that form is shown; otherwise an OperationProgressDialog is set
        /// up for the operation and disposed at the end of the using block.
        /// </summary>
        void oProgress_Click(object sender, EventArgs e)
        {
            // Find Form
            try
            {
                ProgressButton oProgressButton = sender as ProgressButton;
                if (oProgressButton == null || oProgressButton.Closed)
                    return;
                Operation oOperatAction = oProgressButton.Action as Operation;
                if (oOperatAction == null)
                    return;
                InstructionFactory oFactory = InstructionFactory.CreateFactory();
                if (oFactory.Contains(oOperatAction.InstructionId))
                {
                    ActionEventHandler actionEventHadler = oFactory.GetActionEventHandler(oOperatAction.InstructionId);
                    if (actionEventHadler != null)
                    {
                        // A null handler yields a null form and falls through to the dialog. A
                        // handler that is not a ConsoleUIHandlerBase throws on the cast, which the
                        // catch below traces.
                        Form form = ((ConsoleUIHandlerBase)actionEventHadler.ActionInteractionHandler)?.GetReportForm();
                        if (form != null)
                        {
                            ApplicationRunner.Current.ShowForm(form);
                            return;
                        }
                    }
                }

                using (OperationProgressDialog frmOperation = new OperationProgressDialog())
                {
                    // Title
                    frmOperation.Text = oProgressButton.Action.Title;

                    frmOperation.FocusOperation(oProgressButton.Action as Operation);
                    

                }
             }
             catch (Exception oEx)
             {
                  // Failures are written to Trace and not rethrown, so a click never propagates an
                  // exception to the UI.
                  Trace.WriteLine("Unexpected error occurred during action progress bar button clicked.\r\nError description: " + sxDebug.GetRecursiveException(oEx));
             }

        }

        /// <summary>
        /// Done plus Success schedules removal. Error with ShowInProgressOnlyOnError set expands
        /// the strip so a hidden failure becomes visible. Warning and CompleteWithError change
        /// nothing here.
        /// </summary>
        void oProgress_ActionStatusChanged(object sender, ActionEventArgs e)
        {
            // Remove progress if it is successful
            if ((e.oAction.eExecutionStatus == eActionState.Done) && (e.oAction.eResult == eActionResult.Success))
            {
                // The removal runs five seconds later from the MultiTaskTimer callback. Remove
                // begins with QueueSafeInvoke, which covers a call made from that callback.
                oMultiTaskTimer.AddGenericTask<paAction>(DateTime.Now.AddSeconds(5), delegate(paAction tmpAction) { Remove(tmpAction); }, e.oAction);
            }
            else
            {
                if ((e.oAction.eResult == eActionResult.Error) && (e.ShowInProgressOnlyOnError))
                    Expanded = true;
            }
        }

        #endregion

        /// <summary>
        /// An ActionId that is not tracked is ignored. Layout restarts from the previous node; if
        /// the removed button was the head, the previous node is null, so the new head snaps to X =
        /// 3 and the rest follow it.
        /// </summary>
        public void Remove(paAction oAction)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { oAction }))
                return;

            ProgressButton oProgress;
            if (_ItemsDictionary.TryGetValue(oAction.ActionId, out oProgress) == false)
                return;

            LinkedListNode<ProgressButton> oNode = oProgress.Tag as LinkedListNode<ProgressButton>;
            if (oNode != null)
            {
                LinkedListNode<ProgressButton> oPrevNode = oNode.Previous;
                _ItemsList.Remove(oNode);
                EnsureProgressLocations(oPrevNode);
            }
            Operation oOperationAction=oProgress.Action as Operation;
            // A removed Operation is also dropped from the console action manager.
            if(oOperationAction!=null)
                this._ActionManager.RemoveOperation(oOperationAction);

            _animationItems.Remove(oProgress);
            _ItemsDictionary.Remove(oAction.ActionId);

            Controls.Remove(oProgress);
            oProgress.Click -= oProgress_Click;
            oProgress.CloseButtonClick -= oProgress_CloseButtonClick;
            oProgress.Dispose();

            // Removing the last item collapses the strip.
            if (this._ItemsDictionary.Count == 0)
                Expanded = false;
        }

        /// <summary>
        /// Works on a snapshot array because the loop removes entries from the dictionary. Each
        /// button shifts every later button left by its width plus 6. Unlike Remove, it does not
        /// notify the action manager and does not collapse the strip; btnClose_Click collapses it
        /// afterwards.
        /// </summary>
        public void Clear()
        {
            ProgressButton[] items = new ProgressButton[_ItemsDictionary.Count];
            _ItemsDictionary.Values.CopyTo(items, 0);

            for (int i = 0; i < items.Length ;i++)
            {
                ProgressButton oProgressButton = items[i];
                LinkedListNode<ProgressButton> oNode = oProgressButton.Tag as LinkedListNode<ProgressButton>;
                int iWidth =oNode.Value.Width + 6;
                if (oNode != null)
                {
                    LinkedListNode<ProgressButton> oTestNode = oNode.Next;
                    while (oTestNode != null && oTestNode.Value !=null)
                    {
                        oTestNode.Value.Location = new Point(oTestNode.Value.Location.X - iWidth, oTestNode.Value.Location.Y);
                        oTestNode = oTestNode.Next;

                    }
                   _ItemsList.Remove(oNode);
                }

                _ItemsDictionary.Remove(oProgressButton.Action.ActionId);

                Controls.Remove(oProgressButton);
                oProgressButton.Dispose();
            }

         }

        /// <summary>
        /// Visibility is encoded in Height: collapsed means 0, expanded means ItemsSize.Height +
        /// 10, which is 32 with the default size.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return Height > 0;
            }
            set
            {
                Height = (value == true ? ItemsSize.Height + 10 : 0);
            }
        }

        
        #region Support GoToActions button

        public event EventHandler GotoActionsClick;

        /// <summary>
        /// Raises GotoActionsClick with no arguments when at least one handler is attached.
        /// </summary>
        private void CallGotoActionsClick()
        {
            if(GotoActionsClick != null)
                 GotoActionsClick(this, EventArgs.Empty);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Clear();
            Expanded = false;
        }

        private void pnlGoTo_Click(object sender, EventArgs e)
        {
            CallGotoActionsClick();
        }

        #endregion
        public Image GoToImage
        {
            get
            {
                return this.picGoTo.Image;
            }
            set
            {
                this.picGoTo.Image = value;
            }
        }

        /// <summary>
        /// A button's width is elapsed time / 500 ms times ItemsSize.Width, so at 250 ms a 180-wide
        /// item is 90 wide; at 500 ms or more it snaps to full size. Finished items are collected
        /// and removed after the loop, because removing from _animationItems inside the foreach
        /// would throw.
        /// </summary>
        private void uiAnimationTimer_Tick(object sender, EventArgs e)
        {
            List<ProgressButton> animationToUncheck = new List<ProgressButton>();

            if(_animationItems.Count == 0)
            {
                this.uiAnimationTimer.Enabled = false;
                return;
            }
            
            foreach( ProgressButton oActionProgress in _animationItems)
            {
                TimeSpan oCreatinDate =DateTime.Now.Subtract(oActionProgress.CreatiionDate);
                double test = oCreatinDate .TotalMilliseconds / 500;

                if(test >= 1)
                {
                    oActionProgress.Size = this.ItemsSize;

                    animationToUncheck.Add(oActionProgress);
                }
                else
                {
                    double dTotelSize =test * this.ItemsSize.Width;
                    oActionProgress.Size = new Size((int)dTotelSize, this.ItemsSize.Height);

                }
            }

            foreach  (ProgressButton oActionProgress  in animationToUncheck)
            {
                _animationItems.Remove(oActionProgress);

            }

            // Widths change on every tick, so the whole row is laid out again from the head.
            this.EnsureProgressLocations(this._ItemsList.First);

            this.uiAnimationTimer.Enabled = _animationItems.Count > 0;

        }
        
        /// <summary>
        /// Carries the action whose status changed and whether that button shows only on error. The
        /// handler reads both fields.
        /// </summary>
        public class ActionEventArgs : EventArgs
        {
            public paAction oAction;
            public bool ShowInProgressOnlyOnError;

        }
    }
}
