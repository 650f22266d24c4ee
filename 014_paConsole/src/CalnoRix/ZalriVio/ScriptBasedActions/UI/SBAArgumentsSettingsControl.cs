/*
 * Shows a script's arguments in a grid bound to one ArgumentInfoCollection and lets the user add,
 * edit, remove, reorder and preview them. Init loads the arguments from the editor status's
 * execution descriptor into that collection and subscribes to script type changes, which set the
 * number format and offset used to label each argument. Every button and grid action changes the
 * collection, and WriteInput later copies it back into the descriptor, matching entries by
 * ConfigObjectId. Init must run first, since adding, previewing and writing all read m_status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Instructions;
using paConsole.UI.SBA;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Store.Domain;
namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public partial class SBAArgumentsSettingsControl : UserControl, ISbaExecutionView
    {
        #region Private fields

        /// <summary>
        /// Editor state supplied by Init; it stays null until then.
        /// </summary>
        private SBAEditorStatus m_status = null;
        /// <summary>
        /// Backing store for Index; it starts at -1 and is only read and written through that
        /// property.
        /// </summary>
        private int m_index = -1;
        /// <summary>
        /// The grid's data source, set once in the constructor; Init clears and refills it instead
        /// of replacing it, so the binding stays on the same object.
        /// </summary>
        ArgumentInfoCollection m_args = new ArgumentInfoCollection();

        #endregion

        #region CTor
        public SBAArgumentsSettingsControl()
        {
            InitializeComponent();
            // With auto-generation off, only the designer's columns appear, each bound to an
            // ArgumentInfo property through its DataPropertyName.
            gridArguments.AutoGenerateColumns = false;
            gridArguments.DataSource= m_args;
            // Replaces the designer's selection color; CellPainting draws masked cells with the
            // resulting selection colors.
            gridArguments.DefaultCellStyle.SelectionBackColor=Color.FromArgb(187,213,253);
        }

        #endregion

        #region Event Handlers

        private void btnUp_Click(object sender, EventArgs e)
        {
            OnColorUp();
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            OnColorMoveDown();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddArgument();
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            EditSelectedArgument();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedArguments();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Any exception from the preview dialogs or engine lookup is swallowed, so the button
            // never throws.
            try
            {
                PreviewArgumentsResult();
            }
            catch { }
        }

        /// <summary>
        /// The designer wires this to CellClick, so it runs on a click anywhere in the cell.
        /// Columns are matched by name, ignoring case. Delete removes by row index, which lines up
        /// with m_args because the grid is bound to it in order.
        /// </summary>
        private void gridArguments_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (string.Compare(gridArguments.Columns[e.ColumnIndex].Name,"colEdit",true)==0)
            {
                EditSelectedArgument();
                return;
            }

            if (string.Compare(gridArguments.Columns[e.ColumnIndex].Name, "colDelete", true) == 0)
            {
                this.m_args.RemoveArgumentAt(e.RowIndex);
                return;
            }
        }


        private void gridArguments_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            // Header cells report a row index of -1; skipping them means double-clicking a header
            // does not open the editor.
            if (e.RowIndex<0)
            {
                return;
            }
            EditSelectedArgument();
        }

        private void gridArguments_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Gives the two icon-only button columns their tooltips each time one of their cells
            // is formatted.
            if (e.ColumnIndex==gridArguments.Columns["colDelete"].Index)
            {
                gridArguments.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "Remove this argument.";
                return;
            }
            if (e.ColumnIndex == gridArguments.Columns["colEdit"].Index)
            {
                gridArguments.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "Edit this argument.";
                return;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The selected arguments arrive sorted by index and are moved in that order. The selection
        /// is then cleared and rebuilt from each argument's Index read after the moves, so it
        /// follows the moved arguments rather than staying on their old rows.
        /// </summary>
        private void OnColorUp()
        {
            List<ArgumentInfo> selectedArgs = CollectSelectedArguments();
            foreach (ArgumentInfo c in selectedArgs)
            {
                m_args.MoveUp(c);
            }
            gridArguments.ClearSelection();
            foreach (ArgumentInfo c in selectedArgs)
            {
                gridArguments.Rows[c.Index].Selected = true;
            }
        }

        /// <summary>
        /// Same pattern as OnColorUp, moving each selected argument down; they are still visited in
        /// ascending index order.
        /// </summary>
        private void OnColorMoveDown()
        {
            List<ArgumentInfo> selectedArgs = CollectSelectedArguments();
            foreach (ArgumentInfo c in selectedArgs)
            {
                m_args.MoveDown(c);
            }
            gridArguments.ClearSelection();
            foreach (ArgumentInfo c in selectedArgs)
            {
                gridArguments.Rows[c.Index].Selected = true;
            }
        }

        /// <summary>
        /// A null argument asks the dialog for a new one; it is added only on OK with a non-null
        /// result.
        /// </summary>
        private void AddArgument()
        {
            using (SbaArgumentConfigurationDialog argGrid = new SbaArgumentConfigurationDialog())
            {
                argGrid.Init(m_status, null);
                if (argGrid.ShowDialog() != DialogResult.OK || argGrid.ArgumentInfo == null)
                {
                    return;
                }
                m_args.Add(argGrid.ArgumentInfo);
            }
        }

        /// <summary>
        /// Only the first selected argument by index is edited, even when several rows are
        /// selected. Nothing is copied back after OK, so the change lives in the argInfo object
        /// handed to Init.
        /// </summary>
        private void EditSelectedArgument()
        {
            List<ArgumentInfo> selectedArgs = CollectSelectedArguments();
            if (selectedArgs.Count == 0)
            {
                return;
            }

            ArgumentInfo argInfo = selectedArgs[0];
            using (SbaArgumentConfigurationDialog argGrid = new SbaArgumentConfigurationDialog())
            {
                argGrid.Init(m_status, argInfo);
                if (argGrid.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                argInfo.NotifyUpdate();
                //The grid can't refresh a row whose data has changed, so all rows are cleared and added again.
                var argCoppy = m_args.ToList();
                m_args.Clear();
                m_args.AddMany(argCoppy);
            }
        }

        /// <summary>
        /// Removal is by object, not row index, so each removal cannot shift which argument a later
        /// one refers to.
        /// </summary>
        private void RemoveSelectedArguments()
        {
            List<ArgumentInfo> selectedArgs = CollectSelectedArguments();
            foreach (ArgumentInfo c in selectedArgs)
            {
                RemoveArgument(c);
            }
        }

        private void RemoveArgument(ArgumentInfo argument)
        {
            m_args.RemoveArgument(argument);
        }

        /// <summary>
        /// Builds a descriptor for every argument. If any is a RecordProperty argument, the user
        /// must pick a record so its values can be shown; a missing engine, a cancelled browser or
        /// an empty selection ends the preview with no dialog. The format and offset are passed so
        /// the preview labels match the grid.
        /// </summary>
        private void PreviewArgumentsResult()
        {
            var consoleArgs = new List<SBAArgumentDescriptor>();
            paRecord targetRecord = null;
            bool hasRecordArguments = false;
            for (int i = 0; i < m_args.Count; i++)
            {
                consoleArgs.Add(m_args[i].CreateDescriptor());
                hasRecordArguments |= m_args[i].ArgumentType == global::ZalriVio.Common.Enums.ScriptArgumentType.RecordProperty;
            }

            if (hasRecordArguments)
            {
                paConsoleEngine engine = GetEngine();
                if (engine == null)
                {
                    return;
                }
                using (var browseDlg = new BrowseRecordsDialog())
                {
                    browseDlg.StartPosition = FormStartPosition.CenterParent;
                    browseDlg.Init(engine, m_status.Entity, m_status.SBADescriptor.ExecutionDescriptor.InstructionsExecutionOnComputer);
                    browseDlg.MultiSelect = false;
                    if (browseDlg.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    // Only the first selected record is used, matching MultiSelect being off.
                    foreach (paRecord record in browseDlg.SelectedRecords)
                    {
                        targetRecord = record;
                        break;
                    }
                }
                if (targetRecord == null)
                {
                    return;
                }

            }

            using (var prevDlg = new ArgumentPreviewDialog())
            {
                prevDlg.NumberFormat = m_args.NumberFormat;
                prevDlg.Delta = m_args.ArgDelta;
                prevDlg.Init(consoleArgs, targetRecord);
                prevDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Returns null when the stored "uiManager" object is missing or of another type, and the
        /// preview then stops.
        /// </summary>
        paConsoleEngine GetEngine()
        {
            paConsole.UI.ZalriVioUIManager manager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as paConsole.UI.ZalriVioUIManager;
            if (manager == null)
            {
                return null;
            }
            return manager.Engine;
        }

        /// <summary>
        /// Rows not bound to an ArgumentInfo are skipped. Sorting by CompareByIndex puts the result
        /// in collection order instead of the order the rows were selected.
        /// </summary>
        List<ArgumentInfo> CollectSelectedArguments()
        {
            List<ArgumentInfo> result = new List<ArgumentInfo>();
            foreach (DataGridViewRow r in gridArguments.SelectedRows)
            {
                ArgumentInfo argInfo = r.DataBoundItem as ArgumentInfo;
                if (argInfo == null)
                {
                    continue;
                }
                result.Add(argInfo);
            }
            result.Sort(ArgumentInfo.CompareByIndex);
            return result;
        }

        /// <summary>
        /// Order matters here: the handler is called directly so NumberFormat and ArgDelta fit the
        /// current script type before any argument is added, and SetArguments gives m_status the
        /// same collection that the loop below fills.
        /// </summary>
        internal void Init(SBAEditorStatus status)
        {
            m_status = status;
            m_status.ScriptTypeChanged += m_status_ScriptTypeChanged;
            m_args.Clear();
            
            m_status_ScriptTypeChanged(m_status, EventArgs.Empty);
            m_status.SetArguments(m_args);
            foreach (SBAArgumentDescriptor argDescriptior in status.SBADescriptor.ExecutionDescriptor.GetArguments())
            {
                ArgumentInfo argInfo = new ArgumentInfo();
                argInfo.ConfigObjectId = argDescriptior.ArgumentId;
                argInfo.ArgumentType = argDescriptior.eArgumentType;
                argInfo.SharedCredentialsId = argDescriptior.SharedCredentialsId;
                argInfo.EmptyBehavior = (global::ZalriVio.Common.Enums.EmptyBehavior)argDescriptior.EmptyBehavior;

                // This branch decides what the Input Validation column shows: user input shows its
                // validation string, the other types show the description of their empty behavior.
                if (argInfo.ArgumentType== global::ZalriVio.Common.Enums.ScriptArgumentType.UserInput)
                {
                    argInfo.InputValidation = argDescriptior.ValidationString;
                    argInfo.UpdateField(eEntityType.None, argDescriptior.Name);
                }
                else if (argInfo.ArgumentType == global::ZalriVio.Common.Enums.ScriptArgumentType.SharedCredentials)
                {
                    argInfo.UpdateField(eEntityType.None, argDescriptior.Name);
                    argInfo.InputValidation = SbaArgumentConfigurationDialog.GetEnumDescription(argInfo.EmptyBehavior);
                }
                else
                {
                    eEntityType entityType = (eEntityType)argDescriptior.EntityType;
                    // An entity type of 0 falls back to the editor's own entity.
                    if (entityType == 0)
                    {
                        argInfo.UpdateField(status.Entity, argDescriptior.Name);
                    }
                    else
                    {
                        argInfo.UpdateField(entityType, argDescriptior.Name);
                    }
                    argInfo.InputValidation = SbaArgumentConfigurationDialog.GetEnumDescription(argInfo.EmptyBehavior);
                }
                argInfo.DefaultValue = argDescriptior.DefaultValue;
                // ValidationString is kept for every type, although only user input shows it in
                // InputValidation.
                argInfo.ValidationString = argDescriptior.ValidationString;
                argInfo.MaskTypedCharacters = argDescriptior.MaskTypedCharacters;
                argInfo.ValidationError = argDescriptior.ValidationError;
                argInfo.ArgName = argDescriptior.ArgumentName;
                m_args.Add(argInfo);
            }
        }

        /// <summary>
        /// Picks the argument label format and index offset for the script type: BAT uses "%{0}"
        /// with offset 1, VBS and PS use their indexed forms with offset 0, and any other type uses
        /// a bare "{0}". Every row is then notified so its labels redraw, and the number column is
        /// resized because label widths differ between formats.
        /// </summary>
        private void m_status_ScriptTypeChanged(object sender, EventArgs e)
        {
            switch (m_status.ScriptType)
            {
                case global::ZalriVio.Common.Enums.ScriptType.BAT:
                    m_args.NumberFormat = "%{0}";
                    m_args.ArgDelta = 1;
                    break;
                case global::ZalriVio.Common.Enums.ScriptType.VBS:
                    m_args.NumberFormat = "wscript.arguments({0})";
                    m_args.ArgDelta = 0;
                    break;
                case global::ZalriVio.Common.Enums.ScriptType.PS:
                    m_args.NumberFormat = "$args[{0}]";
                    m_args.ArgDelta = 0;
                    break;
                default:
                    m_args.NumberFormat = "{0}";
                    m_args.ArgDelta = 0;
                    break;
            }
            for (int i = 0; i < m_args.Count; i++)
            {
                m_args[i].NotifyUpdate();
            }
            gridArguments.AutoResizeColumn(gridArguments.Columns["colArgNumber"].Index);
        }

        /// <summary>
        /// No check is made, so this always reports valid input.
        /// </summary>
        public bool ValidateInput()
        {
            return true;
        }

        /// <summary>
        /// When the descriptor has no arguments collection and m_args is empty, nothing is created.
        /// Otherwise each argument is added if its ConfigObjectId is new or synced onto the
        /// existing descriptor, and then descriptors not seen are removed. Example: stored {a, b}
        /// and grid {b, c} give b synced, c added, a removed.
        /// </summary>
        public void WriteInput()
        {
            if (m_status.SBADescriptor.ExecutionDescriptor == null)
            {
                m_status.SBADescriptor.ExecutionDescriptor = new SBAExecutionDescriptor();
            }
            SBAExecutionDescriptor executionDescriptor = m_status.SBADescriptor.ExecutionDescriptor;
            if (executionDescriptor.Arguments == null)
            {
                if (m_args.Count == 0)
                {
                    return;
                }
                executionDescriptor.Arguments = new Configuration.KeyedConfigurationCollection<SBAArgumentDescriptor>();
            }
            Dictionary<string, ArgumentInfo> updatedArguments = new Dictionary<string, ArgumentInfo>();
            for (int i = 0; i < m_args.Count; i++)
            {
                ArgumentInfo argInfo = m_args[i];
                SBAArgumentDescriptor existinfDescriptor = null;
                SBAArgumentDescriptor newDescriptor = argInfo.CreateDescriptor();
                if (!executionDescriptor.Arguments.TryGetValue(argInfo.ConfigObjectId, out existinfDescriptor))
                {
                    executionDescriptor.Arguments.Add(newDescriptor);
                }
                else
                {
                    CalnoRix.Configuration.ConfigManager.SyncElementAttributes(newDescriptor, existinfDescriptor);
                }
                updatedArguments[argInfo.ConfigObjectId] = argInfo;
            }

            // Second pass: any stored descriptor whose id was not recorded in the first pass is
            // removed.
            foreach (SBAArgumentDescriptor argDescriptor in executionDescriptor.Arguments.Values)
            {
                if (!updatedArguments.ContainsKey(argDescriptor.ArgumentId))
                {
                    executionDescriptor.Arguments.Remove(argDescriptor.ArgumentId);
                }
            }
        }

        /// <summary>
        /// Hidden from designer serialization so the designer does not write this value into
        /// InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// Explicit interface member that reads and writes the control's own Tag.
        /// </summary>
        object ISbaExecutionView.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        /// <summary>
        /// For arguments with MaskTypedCharacters, the default value cell is drawn as a fixed run
        /// of asterisks, and Handled stops the grid from drawing the real value. The text starts 3
        /// pixels in and 3 pixels above the middle: for a 22-pixel row, y + 11 - 3 = y + 8, with a
        /// height of 11. Any painting exception is swallowed.
        /// </summary>
        private void gridArguments_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == gridArguments.Columns["colDefaultValue"].Index && e.RowIndex >= 0)
                {
                    bool isSelectedRow = gridArguments.Rows[e.RowIndex].Selected;
                    ArgumentInfo info = gridArguments.Rows[e.RowIndex].DataBoundItem as ArgumentInfo;
                    if (info == null || !info.MaskTypedCharacters)
                    {
                        return;
                    }
                    using (SolidBrush back = new SolidBrush(isSelectedRow ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
                    {
                        e.PaintBackground(e.CellBounds, true);
                    }

                    using (SolidBrush fore = new SolidBrush(isSelectedRow ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor))
                    {
                        var textBounds = new Rectangle(e.CellBounds.X + 3, e.CellBounds.Y + e.CellBounds.Height / 2 - 3, e.CellBounds.Width, e.CellBounds.Height / 2);
                        e.Graphics.DrawString("****************", e.CellStyle.Font, fore, textBounds);
                        e.Handled = true;
                    }

                }
            }
            catch { }
        }
        #endregion

    }
}
