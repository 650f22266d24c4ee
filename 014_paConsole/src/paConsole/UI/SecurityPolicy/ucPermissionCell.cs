/*
 * A grid cell that hosts one ucPermissionPicker docked to fill it and mirrors the picker's state
 * in its own State property. When the picker raises its change event,
 * SecurityPolicyStateChangedEventHandler passes the new state to SetState, which stores it and
 * raises the cell's own event stamped with CellId and EntryId. Init, SetStateChanged and the
 * applicability methods drive the picker from the owner's side. Enabled is pushed down to the
 * picker whenever it changes.
 */
namespace paConsole.UI.SecurityPolicy
{
    using ZalriVio.Common.Enums;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ucPermissionCell : UserControl
    {
        public ucPermissionCell(ImageList imageList)
        {
            this.InitializeComponent();
            this.ImageList = imageList;
        }

        public event EventHandler<SecurityPolicyStateChangedEventArgs> SecurityPolicyStateChanged;

        private string cellId;

        private string entryId;

        private bool isNotApplicable;

        private IContainer components = null;

        private ucPermissionPicker ucPermissionPicker1;

        public string CellId
        {
            get => this.cellId;
            set => this.cellId = value;
        }

        public string EntryId
        {
            get => this.entryId;
            set => this.entryId = value;
        }

        public PermissionRoleState State
        {
            get;
            private set;
        }

        [Browsable(true)]
        public bool IsIndeterminateVisible
        {
            get => this.ucPermissionPicker1.IsIndeterminateVisible;
            set => this.ucPermissionPicker1.IsIndeterminateVisible = value;
        }

        /// <summary>
        /// A cell counts as a group exactly when its picker offers the Indeterminate state.
        /// </summary>
        public bool IsGroup => this.IsIndeterminateVisible;

        public bool IsNotApplicable
        {
            get => this.isNotApplicable;
            set => this.isNotApplicable = value;
        }

        public ImageList ImageList
        {
            get => this.ucPermissionPicker1.ImageList;
            set => this.ucPermissionPicker1.ImageList = value;
        }

        public void Init(PermissionRoleState initialState)
        {
            // The picker setter runs first and may raise its change event, which reaches SetState
            // through the handler before State is assigned here. State then receives initialState
            // itself even when the picker refused it, as the picker does for Indeterminate while
            // IsIndeterminateVisible is false.
            this.State = this.ucPermissionPicker1.SecurityPolicyState = initialState;
            this.IsNotApplicable = false;
        }

        public void SetAsNotApplicable(bool updateText = true)
        {
            this.ucPermissionPicker1.SetAsNotApplicable(updateText);
            this.Enabled = false;
        }

        public void SetAsApplicable(bool updateText = true)
        {
            this.ucPermissionPicker1.SetAsApplicable(this.State, updateText);
            this.Enabled = true;
        }

        public void SetState(PermissionRoleState state, bool isUserSource)
        {
            // Equal states return early. Only State and subscribers are affected here; the
            // picker's displayed state is left as it is.
            if (state == this.State) return;
            var oldState = this.State;
            this.State = state;

            if (this.SecurityPolicyStateChanged != null)
            {
                this.SecurityPolicyStateChanged?.Invoke(this,
                    new SecurityPolicyStateChangedEventArgs(oldState, state, this.CellId, this.EntryId, isUserSource));
            }
        }

        private void SecurityPolicyStateChangedEventHandler(object sender, SecurityPolicyStateChangedEventArgs e)
        {
            SetState(e.NewState, e.IsUserSource);
        }

        public void SetStateChanged(PermissionRoleState state, bool disableEvents)
        {
            ucPermissionPicker1.SetDisableEvents(disableEvents);
            // The picker honours the disable flag only until the security policy factory finishes
            // loading. State is then copied from whatever the picker holds, so a refused value
            // leaves State unchanged, and the cell raises no event of its own here.
            ucPermissionPicker1.SecurityPolicyState = state;
            if (ucPermissionPicker1.SecurityPolicyState != this.State)
            {
                this.State = ucPermissionPicker1.SecurityPolicyState;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // When QueueSafeInvoke returns true the method stops, leaving the base handling and
            // the picker untouched for this call.
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this, new object[] {e})) return;

            base.OnEnabledChanged(e);

            this.ucPermissionPicker1.Enabled = this.Enabled;
        }

        /// <summary>
        /// Left empty so the control does not raise its Invalidated notification when it is
        /// invalidated.
        /// </summary>
        protected override void NotifyInvalidate(Rectangle invalidatedArea)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ucPermissionPicker1 = new ucPermissionPicker();
            this.SuspendLayout();
            this.ucPermissionPicker1.AnchorSize = new Size(70, 26);
            this.ucPermissionPicker1.BackColor = Color.Transparent;
            this.ucPermissionPicker1.Dock = DockStyle.Fill;
            this.ucPermissionPicker1.DockSide = CalnoRix.Controls.sxDropDownControl.eDockSide.Center;
            this.ucPermissionPicker1.DropDownWidth = 70;
            this.ucPermissionPicker1.IsIndeterminateVisible = false;
            this.ucPermissionPicker1.Location = new Point(0, 0);
            this.ucPermissionPicker1.Name = "ucPermissionPicker1";
            this.ucPermissionPicker1.SecurityPolicyState = PermissionRoleState.NotSet;
            this.ucPermissionPicker1.Size = new Size(70, 26);
            this.ucPermissionPicker1.TabIndex = 0;
            this.ucPermissionPicker1.SecurityPolicyStateChanged += new EventHandler<SecurityPolicyStateChangedEventArgs>(this.SecurityPolicyStateChangedEventHandler);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.ucPermissionPicker1);
            this.DoubleBuffered = true;
            this.Name = "ucPermissionCell";
            this.Size = new Size(70, 26);
            this.ResumeLayout(false);
        }
    }


}
