/*
 * Shows subscriptions in a grid with a Use checkbox, an optional AVD checkbox and a read-only name
 * column. The grid is bound to a BindingList of SubscriptionDisplayData, so checkbox edits write
 * through to IsAdded and IsAvdEnabled once they are committed. UpdateSubscriptionsList fills the
 * list and GetSubscriptionsList reads back the user's choices. Clicks on either checkbox column go
 * through grid_CellClick, which keeps between one and five subscriptions checked, reverts any
 * click that breaks that rule, and keeps AVD unchecked on every unused row.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Validator;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Controls.Templates;

namespace paConsole.UI.AWS
{
    /// <summary>
    /// A grid that shows list of subscriptions.
    /// </summary>
    public class SubscriptionsListControl : UserControl
    {
        /// <summary>
        /// These values are used as grid column indexes, so they must match the order of the
        /// columns added in InitializeComponent: colUse at 0 and colAvdEnable at 1.
        /// </summary>
        private enum CheckboxColumnIndex
        {
            Use,
            Avd,
        }

        private enum ValidationErrorType
        {
            MoreThanMaximumSubscriptions = 1,
            LessThanMinimumSubscriptions = 2,
            SubscriptionAlreadyUsed = 3,
        }

        /// <summary>
        /// Bound directly as the grid's data source, so adding or clearing items here redraws the
        /// rows.
        /// </summary>
        private BindingList<SubscriptionDisplayData> _subscriptionsList = new BindingList<SubscriptionDisplayData>();
        /// <summary>
        /// Largest number of subscriptions that may be checked at once.
        /// </summary>
        private const int MaxSubscriptions = 5;

        private SubscriptionDisplayData _currentSelectedConnection
        {
            get { return grid.CurrentRow.DataBoundItem as SubscriptionDisplayData; }
        }

        public SubscriptionsListControl()
        {
            InitializeComponent();

            // Columns come only from the designer, each bound through its DataPropertyName, so no
            // extra columns are created from the item properties.
            grid.AutoGenerateColumns = false;
            grid.DataSource = _subscriptionsList;
        } 

        public void EnableAvdColumn(bool isAvdVisible)
        {
            colAvdEnable.Visible = isAvdVisible;
        }

        #region UI

        /// <summary>
        /// Rows are sorted by display name. With five or fewer rows, each row starts with Use and
        /// AVD checked. For example, with 3 rows all three are checked. With 6 rows, none are
        /// checked and the user must choose.
        /// </summary>
        public void UpdateSubscriptionsList(Dictionary<string, SubscriptionDisplayData> subscriptionsList)
        {
            _subscriptionsList.Clear();
            if (subscriptionsList != null)
            {
                _subscriptionsList.AddMany(subscriptionsList.Values.OrderBy(s => s.DisplayName));
            }

            foreach (var subscription in _subscriptionsList)
            {
                subscription.IsAdded = false;
                subscription.IsAvdEnabled = false;

                if (_subscriptionsList.Count <= MaxSubscriptions)
                {
                    subscription.IsAdded = true;
                    subscription.IsAvdEnabled = subscription.IsAdded;
                }
            }

            // Commits any pending cell edit so the grid does not keep an old edit over the values
            // just set.
            grid.EndEdit();
        }

        public List<SubscriptionDisplayData> GetSubscriptionsList()
        {
            return _subscriptionsList.ToList();
        }

        #endregion UI

        #region Validation result
        /// <summary>
        /// Outlines the grid in red when hasError is true and removes the outline otherwise.
        /// </summary>
        internal void SetValidationResult(bool hasError, Highlighter highlighter)
        {
            highlighter.SetHighlightColor(grid, (hasError) ? eHighlightColor.Red : eHighlightColor.None);
        }
        #endregion Validation result

        #region Handlers

        /// <summary>
        /// Suppresses the exception the grid would otherwise throw for a cell value it cannot
        /// convert or store.
        /// </summary>
        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        /// <summary>
        /// Single clicks and double clicks on a cell's content both run the same checkbox logic.
        /// </summary>
        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            grid_CellClick(e);
        }

        private void grid_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            grid_CellClick(e);
        }

        private void grid_CellClick(DataGridViewCellEventArgs e)
        {
            // Only the two checkbox columns are handled; clicks on the name column are ignored.
            if (e.ColumnIndex != (int)CheckboxColumnIndex.Use && e.ColumnIndex != (int)CheckboxColumnIndex.Avd)
            {
                return;
            }
            if (_currentSelectedConnection == null)
            {
                return;
            }

            // Commits the clicked checkbox into its bound property before validating, so
            // ValidateSubscriptions counts the new IsAdded state.
            grid.EndEdit();

            var useCell = grid.CurrentRow.Cells[(int)CheckboxColumnIndex.Use] as DataGridViewCheckBoxCell;
            var avdCell = grid.CurrentRow.Cells[(int)CheckboxColumnIndex.Avd] as DataGridViewCheckBoxCell;

            //if use cell was updated
            if (e.ColumnIndex == (int)CheckboxColumnIndex.Use)
            {
                // The count of checked rows already includes this click.
                var validationErrorType = ValidateSubscriptions();

                //if no validation error occurred
                if (validationErrorType == null)
                {
                    //if this subscription is checked, check its avd column
                    if ((bool)useCell.Value)
                    {
                        avdCell.Value = true;
                    }
                }

                //if validation error after checking this subscription revert to the previous state
                if (validationErrorType != null)
                {
                    // Undoes this click by flipping the cell back. For example, checking a sixth
                    // row gives 6 > 5 and unchecks it again, and unchecking the only checked row
                    // gives 0 and checks it again.
                    useCell.Value = !(bool)useCell.Value;

                    //if a max subscriptions error occurred after checking this subscription show a warning message
                    if (validationErrorType == ValidationErrorType.MoreThanMaximumSubscriptions)
                    {
                        sxMessageBox.ShowOKMessage($"You exceeded the max limit of Subscriptions per Data Collector.{Environment.NewLine}Select \"Add Cloud Connection\" to add additional subscriptions.", "Cloud Connection", eMessageIcon.Information, 160, true);
                    }
                }
            }

            //if a subscription is not checked, need to uncheck its AVD column
            if (!(bool)useCell.Value)
            {
                avdCell.Value = false;
            }
        }

        /// <summary>
        /// Returns null when between 1 and MaxSubscriptions rows are checked. It reports zero
        /// checked rows as LessThanMinimumSubscriptions before it tests the upper limit.
        /// </summary>
        private ValidationErrorType? ValidateSubscriptions()
        {
            var allChecked = _subscriptionsList.Count(s => s.IsAdded);

            var notValid = allChecked == 0;
            if (notValid)
            {
                return ValidationErrorType.LessThanMinimumSubscriptions;
            }
            var overAllowedSubscriptions = allChecked > MaxSubscriptions;

            if (overAllowedSubscriptions)
            {
                return ValidationErrorType.MoreThanMaximumSubscriptions;
            }

            return null;
        }

        #endregion Handlers

        /// <summary>
        /// Releases the designer's component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private IContainer components = null;
        private DevComponents.DotNetBar.Controls.DataGridViewX grid;
        private DataGridViewCheckBoxColumn colUse;
        private DataGridViewCheckBoxColumn colAvdEnable;
        private DataGridViewTextBoxColumn colName;

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.grid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colUse = new DataGridViewCheckBoxColumn();
            this.colAvdEnable = new DataGridViewCheckBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = Color.White;
            this.grid.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = Color.Black;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new DataGridViewColumn[] {
            this.colUse,
            this.colAvdEnable,
            this.colName});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle2.ForeColor = Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = Color.Black;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.grid.DefaultCellStyle = dataGridViewCellStyle2;
            this.grid.Dock = DockStyle.Fill;
            this.grid.EnableHeadersVisualStyles = false;
            this.grid.GridColor = Color.FromArgb(208, 215, 229);
            this.grid.Location = new Point(0, 0);
            this.grid.Name = "grid";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle3.ForeColor = Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = Color.Black;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.grid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.Size = new Size(297, 238);
            this.grid.TabIndex = 1;
            this.grid.CellContentClick += new DataGridViewCellEventHandler(this.grid_CellContentClick);
            this.grid.CellContentDoubleClick += new DataGridViewCellEventHandler(this.grid_CellContentDoubleClick);
            this.grid.DataError += new DataGridViewDataErrorEventHandler(this.grid_DataError);
            // 
            // colUse
            // 
            this.colUse.DataPropertyName = "IsAdded";
            this.colUse.FalseValue = "false";
            this.colUse.Frozen = true;
            this.colUse.HeaderText = "Use";
            this.colUse.Name = "IsUse";
            this.colUse.TrueValue = "true";
            // 
            // colAvdEnable
            // 
            this.colAvdEnable.DataPropertyName = "IsAvdEnabled";
            this.colAvdEnable.FalseValue = "false";
            this.colAvdEnable.Frozen = true;
            this.colAvdEnable.HeaderText = "AVD";
            this.colAvdEnable.Name = "IsAvdEnabled";
            this.colAvdEnable.TrueValue = "true";
            this.colAvdEnable.Visible = false;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "DisplayName";
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // SubscriptionsListControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "SubscriptionsListControl";
            this.Size = new Size(297, 238);
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
