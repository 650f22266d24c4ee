/*
 * A drop-down chooser for a PermissionRoleState: the closed anchor paints an icon and label for
 * the current state, and the drop-down shows a tile ListView with Allow, Deny and Not set.
 * Choosing a tile updates the anchor, maps the tile text to a state through
 * RegularUpdate_UpdateState and assigns SecurityPolicyState, whose setter redraws and raises
 * SecurityPolicyStateChanged. DisableStateChangedEvents and InChangedByUserSource are one-shot
 * inputs to that setter, cleared after each assignment that changes the state. WillBeRemoved marks
 * the not-applicable mode, in which the setter keeps the label and the control stays disabled.
 */
namespace paConsole.UI.SecurityPolicy
{
    using ZalriVio.Common.Enums;
    using DevComponents.AdvTree;
    using System;
    using System.Windows.Forms;

    using System.Drawing;
    using System.ComponentModel;

    using CalnoRix.Controls;

    /// <summary>
    /// user control for choosing between the permission role states
    /// </summary>
    public class ucPermissionPicker : sxDropDownControl
    {
        /// <summary>
        /// Set through SetDisableEvents; suppresses the next change event only while the policy
        /// factory has not finished loading.
        /// </summary>
        private bool DisableStateChangedEvents;

        /// <summary>
        /// True while the picker is shown as N/A; blocks label updates in the setter and forces
        /// Enabled back to false.
        /// </summary>
        private bool WillBeRemoved;

        /// <summary>
        /// Set just before a user selection assigns the state, so the raised event reports
        /// IsUserSource as true.
        /// </summary>
        private bool InChangedByUserSource;

        private PermissionRoleState _securityPolicyState;

        private bool SuppressSelectionChanged;

        private IContainer components = null;

        private ListView listView1;

        // ReSharper disable once IdentifierTypo
        public ucPermissionPicker()
        {
            this.InitializeComponent();
            this.InitializeDropDown(listView1);
            // NotSet needs no image, so this is safe to run before any ImageList has been
            // supplied.
            RegularUpdate_ChangeText(PermissionRoleState.NotSet);
            this.WillBeRemoved = false;
        }

        public ImageList ImageList
        {
            get { return listView1.LargeImageList; }
            set { listView1.LargeImageList = value; }
        }

        [Browsable(true)]
        public bool IsIndeterminateVisible { get; set; }

        /// <summary>
        /// gets or sets the state of the permission role
        /// </summary>
        public PermissionRoleState SecurityPolicyState
        {
            get => this._securityPolicyState;
            set
            {
                // An equal value or a hidden Indeterminate returns before either flag is cleared,
                // so a pending disable or user-source flag carries over to the next assignment.
                if (value == this._securityPolicyState) return;
                if (value == PermissionRoleState.Indeterminate && !this.IsIndeterminateVisible) return;

                var oldState = this._securityPolicyState;
                this._securityPolicyState = value;

                if (!this.WillBeRemoved)
                {
                    RegularUpdate_ChangeText(this._securityPolicyState);
                }

                // ReSharper disable once RedundantLogicalConditionalExpressionOperand
                this.DisableStateChangedEvents = this.DisableStateChangedEvents && !CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.FinishedLoad;


                // The flag assigned just above can only stay true while the factory's FinishedLoad
                // is false. Identifiers are null because the picker does not know its cell;
                // ucPermissionCell supplies them when it re-raises.
                if (!this.DisableStateChangedEvents)
                {
                    this.SecurityPolicyStateChanged?.Invoke(this,
                        new SecurityPolicyStateChangedEventArgs(oldState, this._securityPolicyState, null, null, this.InChangedByUserSource));
                }

                // Both flags are reset so each applies to a single effective assignment.
                this.DisableStateChangedEvents = false;
                this.InChangedByUserSource = false;
            }
        }

        public void SetDisableEvents(bool disable)
        {
            this.DisableStateChangedEvents = disable;
        }

        public void SetAsNotApplicable(bool updateText = true)
        {
            // WillBeRemoved keeps later state assignments from overwriting the N/A label and makes
            // the EnabledChanged handler turn Enabled back off.
            this.Image = null;
            if (updateText)
            {
                this.InnerText = "N/A";
            }
            this.WillBeRemoved = true;
            this.Enabled = false;
        }

        public void SetAsApplicable(PermissionRoleState state, bool updateText = true)
        {
            if (updateText)
            {
                RegularUpdate_ChangeText(state);
            }
            else
            {
                // Only the icon is refreshed, leaving the current label in place.
                RegularUpdate_ChangeImage(state);
            }

            // WillBeRemoved is cleared before Enabled is set, otherwise the EnabledChanged handler
            // would disable the control again.
            this.WillBeRemoved = false;
            this.Enabled = true;
        }

        // ReSharper disable once InconsistentNaming
        private void RegularUpdate_ChangeText(PermissionRoleState state)
        {
            switch (state)
            {
                case PermissionRoleState.NotSet:
                    this.Image = null;
                    this.InnerText = "Not Set";
                    break;

                case PermissionRoleState.Allow:
                    // Allow uses image 0 and Deny image 1, matching the image indices of the list
                    // tiles. An ImageList that is missing or holds fewer than two images makes
                    // these lines throw.
                    this.Image = this.ImageList.Images[0];
                    this.InnerText = "Allow";
                    break;

                case PermissionRoleState.Deny:
                    this.Image = this.ImageList.Images[1];
                    this.InnerText = "Deny";
                    break;

                case PermissionRoleState.Indeterminate:
                    this.Image = null;
                    this.InnerText = "";
                    break;
            }

            this.Invalidate();
        }

        private void RegularUpdate_ChangeImage(PermissionRoleState state)
        {
            switch (state)
            {
                case PermissionRoleState.NotSet:
                    this.Image = null;
                    break;

                case PermissionRoleState.Allow:
                    this.Image = this.ImageList.Images[0];
                    break;

                case PermissionRoleState.Deny:
                    this.Image = this.ImageList.Images[1];
                    break;

                case PermissionRoleState.Indeterminate:
                    this.Image = null;
                    break;
            }

            this.Invalidate();
        }

        public event EventHandler<SecurityPolicyStateChangedEventArgs> SecurityPolicyStateChanged;

        public int SelectedIndex
        {
            get
            {
                if (this.listView1.SelectedIndices.Count > 0)
                    return this.listView1.SelectedIndices[0];
                return -1;
            }
            set
            {
                // -1 clears every selection. Any other value selects that item, and an index
                // outside the three tiles throws.
                if (value == -1)
                {
                    foreach (int index in this.listView1.SelectedIndices)
                    {
                        this.listView1.Items[index].Selected = false;
                    }
                }
                else
                {
                    this.listView1.Items[value].Selected = true;
                }
            }
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while suppressed, while the drop-down is opening or closing, and when a
            // deselection leaves nothing selected.
            if (this.SuppressSelectionChanged) return;
            if (this.DropState == eDropState.Dropping || this.DropState == eDropState.Closing) return;

            if (this.listView1.SelectedItems.Count == 0) return;

            // The Not set tile has no image index (it is -1), so it gets no icon.
            if (this.listView1.SelectedItems[0].ImageIndex < 0)
            {
                this.Image = null;
            }
            else
            {
                this.Image = this.ImageList.Images[this.listView1.SelectedItems[0].ImageIndex];
            }

            this.InnerText = this.listView1.SelectedItems[0].Text;

            // Assigning the state here raises the change event marked as user-sourced before the
            // drop-down closes.
            RegularUpdate_UpdateState(this.InnerText);

            this.Invalidate();

            this.CloseDropDown();

            // When this picker sits in a column header whose Tag holds ColumnData, the chosen
            // state is copied to every enabled cell of that column. Each of those cells raises its
            // own user-sourced event, and disabled cells keep their state.
            if (this.ContainingComponent is DevComponents.AdvTree.ColumnHeader columnHeader)
            {
                // ReSharper disable once PossibleNullReferenceException
                if (!(columnHeader.Tag is ucPermissionViewer.ColumnData colData)) return;

                foreach (ucPermissionCell cell in colData.CellsList)
                {
                    if (cell.Enabled)
                    {
                        cell.SetState(this.SecurityPolicyState, true);
                    }
                }
            }
        }

        private void RegularUpdate_UpdateState(string state)
        {
            // Text is matched case-insensitively, so both the tile text Not set and the label Not
            // Set map to NotSet. Text that matches none leaves the state unchanged but leaves
            // InChangedByUserSource set.
            this.InChangedByUserSource = true;

            // ReSharper disable once IdentifierTypo
            if (string.Compare(state, "Allow", true) == 0)
            {
                this.SecurityPolicyState = PermissionRoleState.Allow;

                return;
            }

            if (string.Compare(state, "Deny", true) == 0)
            {
                this.SecurityPolicyState = PermissionRoleState.Deny;

                return;
            }

            if (string.Compare(state, "Not set", true) == 0)
            {
                this.SecurityPolicyState = PermissionRoleState.NotSet;

                return;
            }

            // ReSharper disable once IdentifierTypo
            if (string.Compare(state, "Indeterminate", true) == 0)
            {
                this.SecurityPolicyState = PermissionRoleState.Indeterminate;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var backBrush = new SolidBrush(this.BackColor))
                e.Graphics.FillRectangle(backBrush, this.AnchorClientBounds);

            // The label width plus 19 padding, a 16x16 icon and a 3 pixel gap are centred in the
            // anchor, with x clamped at 0. For example, a label measured at 30 in a 70 wide anchor
            // at X 0 gives 49 + 16 + 3 = 68 in total and x = (70 - 68) / 2 = 1. The icon is then
            // drawn at 4 and the text starts at 23.
            var size = e.Graphics.MeasureString(this.InnerText, this.Font);

            var textSize = new Size((int)(size.Width + 19), this.AnchorClientBounds.Height);

            var imageSize = new Size(16, 16);

            var totalWidth = textSize.Width + imageSize.Width + 3;
            var x = this.AnchorClientBounds.X + (this.AnchorClientBounds.Width - totalWidth) / 2;
            if (x < 0)
                x = 0;
            var dockedTextBounds = new Rectangle(x + 3, this.AnchorClientBounds.Y + 3, totalWidth, textSize.Height);

            var imageBounds = new Rectangle(dockedTextBounds.X, dockedTextBounds.Y, 16, 16);
            var textBounds = new Rectangle(imageBounds.Right + 3, dockedTextBounds.Y, dockedTextBounds.Width - imageBounds.Width - 3,
                dockedTextBounds.Height);

            if (this.Image != null)
            {
                if (this.Enabled == false)
                {
                    ControlPaint.DrawImageDisabled(e.Graphics, this.Image, imageBounds.X, imageBounds.Y, this.BackColor);
                }
                else
                {
                    e.Graphics.DrawImage(this.Image, imageBounds);
                }

                TextRenderer.DrawText(e.Graphics, this.InnerText, this.Font, textBounds,
                    this.Enabled ? this.ForeColor : Color.DimGray,
                    TextFormatFlags.WordEllipsis);
            }
            else
            {
                // Without an icon, only the padded label width is centred.
                totalWidth = textSize.Width;
                x = this.AnchorClientBounds.X + (this.AnchorClientBounds.Width - totalWidth) / 2;
                if (x < 0)
                    x = 0;

                textBounds = new Rectangle(x, this.AnchorClientBounds.Y + 3, totalWidth, textSize.Height);

                TextRenderer.DrawText(e.Graphics, this.InnerText, this.Font, textBounds,
                    this.Enabled ? this.ForeColor : Color.DimGray,
                    TextFormatFlags.WordEllipsis);
            }
        }

        private void ucPermissionPicker_EnabledChanged(object sender, EventArgs e)
        {
            // Re-enabling, such as from ucPermissionCell.OnEnabledChanged, is undone while the
            // picker is marked not applicable.
            if (this.WillBeRemoved)
            {
                this.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three tiles whose texts RegularUpdate_UpdateState parses and whose image
        /// indices 0 and 1 match the icons chosen in RegularUpdate_ChangeText.
        /// </summary>
        private void InitializeComponent()
        {
            var allowItem = new ListViewItem("Allow", 0);
            var denyItem = new ListViewItem("Deny", 1);
            var notSetItem = new ListViewItem("Not set");
            this.listView1 = new ListView();
            this.SuspendLayout();
            this.listView1.BorderStyle = BorderStyle.FixedSingle;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Items.AddRange(new ListViewItem[] { allowItem, denyItem, notSetItem });
            this.listView1.Location = new Point(0, 25);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Scrollable = false;
            this.listView1.Size = new Size(70, 70);
            this.listView1.TabIndex = 0;
            this.listView1.TileSize = new Size(70, 20);
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Tile;
            this.listView1.SelectedIndexChanged += new EventHandler(this.listView1_SelectedIndexChanged);
            this.AnchorSize = new Size(189, 21);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.DropDownWidth = 70;
            this.Name = "ucPermissionPicker";
            this.Size = new Size(189, 25);
            this.EnabledChanged += new EventHandler(this.ucPermissionPicker_EnabledChanged);
            this.ResumeLayout(false);
        }
    }
}
