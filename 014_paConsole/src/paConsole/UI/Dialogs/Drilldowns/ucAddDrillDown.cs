/*
 * Edits one drilldown rule in a WinForms user control. The embedded viewColumn1 control supplies
 * the source view and column; this code fills and reads the target view, preset, sort column, sort
 * direction and ignore flag. One of the Init overloads must run first, because it stores the data
 * provider and the drill-down and drill-up maps that every combo fill reads. Each user change
 * calls CreateNewRule, which rebuilds NewRule once all required choices are made and then calls
 * DataValidity.Deliver so that ValidateRule is applied. Index 0 of each combo holds a placeholder,
 * so only an index above 0 counts as a choice.
 */
using System;
using System.Collections.Generic;
using System.Dataflow;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Schema;

namespace paConsole.UI.Dialogs.Drilldowns
{
    public partial class ucAddDrillDown : AddVirtualExpertRuleCommon
	{
		private const string SELECT_PRESET = "<Select a preset>";
		private const string DEFAULT_PRESET = "Default";

		private Dictionary<string, List<string>> DrillDownViews;
		private  Dictionary<string, List<string>> DrillUpViews;


		public ucAddDrillDown()
		{
			InitializeComponent();

			// ValidateRule becomes the function behind DataValidity. CreateNewRule and the
			// target-view handler call Deliver on it.
			DataValidity = new FuncSource<Fallible>(ValidateRule);

			viewColumn1.ComboFromViewSelectionChanged += ComboFromViewSelectedIndexChanged;
			viewColumn1.NeedCommitChanges += UpdateCurrentRule;
		}

		public void Init(ViewDataProvider dataProvider, List<DrillDownRules> currentRules,
			Dictionary<string, List<string>> drillDownViews, Dictionary<string, List<string>> drillUpViews)
		{
			DataProvider = dataProvider;
			DrillDownViews = drillDownViews;
            DrillUpViews = drillUpViews;

			// CreateViews runs before AllViews is passed to viewColumn1 and read by the combo fill
			// methods below.
			CreateViews();

			viewColumn1.Init(AllViews, DrillDownViews);

			InitializeComboBoxes();

			CurrentRules = currentRules;
		}

        public void Init(ViewDataProvider dataProvider, DrillDownRules editRule, List<DrillDownRules> currentRules, 
            Dictionary<string, List<string>> drillDownViews, bool fromManager, Dictionary<string, List<string>> drillUpViews)
        {
            // Setting selections in code does not raise SelectionChangeCommitted, because WinForms
            // raises it only when the user picks an item. For that reason CreateNewRule is called
            // explicitly at the end, after Current is set.
            Init(dataProvider, currentRules, drillDownViews, drillUpViews);

            viewColumn1.InitEditMode(editRule, fromManager);

            InitViewControlFromView(editRule.From.TableNameDisplay);

            SetSelectedViewValue(comboToView, editRule.To.TableName);
            // The preset must be selected before InitControlSortBy(column) runs. That search looks
            // only through comboSortBy's items, and comboToPresetName_SelectedIndexChanged adds
            // those items when the preset index changes.
            InitViewToPreset(editRule.To.TableName);
            SetSelectedValue(comboToPresetName, editRule.To.ColumnOrPreset);

            InitControlSortBy(editRule.To.SortByColumn);
            InitRadioButtons(editRule.To.SortedType);

            cbIgnoreVirtualExpert.Checked = editRule.IsIgnoreVirtualExpert;

            Current = editRule;

			// In drill-up mode the preset is forced to "Default", and the preset, sort and
			// direction controls are locked. This overrides the values just loaded.
			if (ZalriVioSchema.IsDrillUpMode(editRule.SourceView, editRule.TargetView))
			{
                ChangeRadarViewDrillDownUpView();
			}

            CreateNewRule();
        }

        public void Init(ViewDataProvider dataProvider, string fromTableName, List<DrillDownRules> currentRules,
			Dictionary<string, List<string>> drillDownViews, Dictionary<string, List<string>> drillUpViews)
        {
            Init(dataProvider, currentRules, drillDownViews, drillUpViews);
            // Creation mode with a fixed source table. The target list is built from whatever
            // source view viewColumn1 selected for that table.
            viewColumn1.InitEditMode(fromTableName);

            InitViewControlFromView(viewColumn1.ComboFromViewSelectedItem.DisplayName);

            CreateNewRule();
        }

        /// <summary>
        /// Detects a second expand rule, meaning one whose source and target tables are equal, for
        /// the same From cell. Current is excluded from the scan so that an edited rule does not
        /// clash with itself. Example: a Machines-to-Machines rule clashes with another
        /// Machines-to-Machines rule whose From is equal by ==.
        /// </summary>
        public bool ContainsExpandRule(DrillDownRules rule)
        {
            if (rule == null || CurrentRules == null)
            {
                return false;
            }
            if (rule.From.TableName == rule.To.TableName)
            {
                foreach (DrillDownRules actualRule in CurrentRules)
                {
                    if (actualRule != Current && rule.From == actualRule.From
                        && actualRule.From.TableName == actualRule.To.TableName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Changing the source view resets the target list, presets and sort columns, because the
        /// possible targets depend on the source through the view maps.
        /// </summary>
        private void ComboFromViewSelectedIndexChanged(object sender, EventArgs e)
        {
            InitViewControlFromView(viewColumn1.ComboFromViewSelectedItem.DisplayName);
            InitViewToPreset();
            InitControlSortBy();

            CreateNewRule();
        }

        private void UpdateCurrentRule(object sender, EventArgs e)
        {
            CreateNewRule();
        }

        /// <summary>
        /// Wired to comboSortBy.SelectionChangeCommitted. Direction can be chosen only for a real
        /// column. With the placeholder selected, SetSortedType returns None whichever radio button
        /// is checked.
        /// </summary>
        private void rbSortBy_CheckedChanged(object sender, EventArgs e)
        {
            CreateNewRule();

            if (comboSortBy.SelectedIndex > 0)
			{
                rbAscending.Enabled = true;
                rbDescending.Enabled = true;
			}
			else
			{
                rbAscending.Enabled = false;
                rbDescending.Enabled = false;
			}
        }

        private void rbDescending_CheckedChanged(object sender, EventArgs e)
        {
            CreateNewRule();
        }

        private void checkBoxIgnoreVirtualExpert_CheckedChanged(object sender, EventArgs e)
        {
            CreateNewRule();
        }

        private void comboToView_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Without both views chosen, NewRule stays as it was and only validity is delivered
            // again. ValidateRule then fails on the same index checks.
            if (comboToView.SelectedIndex <= 0 || viewColumn1.ComboFromViewSelectedIndex <= 0)
            {
                DataValidity.Deliver();
                return;
            }

            string tableName = ((CuViews)comboToView.Items[comboToView.SelectedIndex]).TableName;

            // For a drill-up target the preset and sorting are fixed, so presets are not loaded
            // from the data provider.
            if (ZalriVioSchema.IsDrillUpMode(viewColumn1.ComboFromViewSelectedItem.TableName, tableName))
            {
                ChangeRadarViewDrillDownUpView();
                CreateNewRule();
                return;
            }

            InitViewToPreset(tableName);
            InitControlSortBy();

            CreateNewRule();
        }

        #region Init Methods

        private void InitializeComboBoxes()
		{
			InitViewControlFromView();
			InitViewToPreset();
			InitControlSortBy();
		}
        
		/// <summary>
		/// Enables both direction radios even when no sort column is chosen. Checking rbAscending
		/// unchecks rbDescending, and its CheckedChanged handler calls CreateNewRule.
		/// </summary>
		private void InitRadioButtons(SortedType sortedType)
        {
            rbAscending.Enabled = true;
            rbDescending.Enabled = true;

            if (sortedType == SortedType.Ascending)
            {
                rbAscending.Checked = true;
            }
            else
            {
                rbDescending.Checked = true;
            }
        }

        private void InitControlSortBy(string columnToSortBy) // when sorting by a column from another view (that the previous view)
        {
            // Null or "<Not Found>" selects the placeholder. A column name that matches no item
            // leaves the current selection unchanged.
            if (columnToSortBy == null || columnToSortBy.CompareTo("<Not Found>") == 0)
            {
                comboSortBy.SelectedIndex = 0;
                return;
            }

            for (int i = 0; i < comboSortBy.Items.Count; ++i)
            {
                var value = comboSortBy.Items[i] as SortByItem;
                if (value != null && value.ColumnName.CompareTo(columnToSortBy) == 0)
                {
                    comboSortBy.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the target list in this order: the placeholder, then the drill-down targets of
        /// the given source, then its drill-up targets. Names missing from AllViews are skipped,
        /// and a source that is in neither map leaves only the placeholder.
        /// </summary>
        private void InitViewControlFromView(string tableName)
		{
			InitViewControlFromView();

            // drill down views
            List<string> actualNextViews;

            if (DrillDownViews.TryGetValue(tableName, out actualNextViews))
			{
				foreach (var nextTableName in actualNextViews)
				{
					CuViews nextView;
					if (AllViews.TryGetValue(nextTableName, out nextView))
					{
						comboToView.Items.Add(nextView);
					}
                }
			}

            // drill up views
            List<string> actualUpNextViews;

            if (DrillUpViews.TryGetValue(tableName, out actualUpNextViews))
            {
                foreach (var upNextTableName in actualUpNextViews)
                {
                    CuViews nextView;
                    if (AllViews.TryGetValue(upNextTableName, out nextView))
                    {
                        comboToView.Items.Add(nextView);
                    }
                }
            } 
        }

		private void InitViewControlFromView()
		{
			comboToView.Items.Clear();

			comboToView.Items.Add(new CuViews { UIDisplayName = SELECT_VIEW });
			comboToView.SelectedIndex = 0;
		}

		private void ChangeRadarViewDrillDownUpView()
		{
			InitRadarViewToPreset();
            InitControlSortBy();

            comboToPresetName.Enabled = false;
            comboSortBy.Enabled = false;
            rbAscending.Enabled = false;
            rbDescending.Enabled = false;
        }

		/// <summary>
		/// Selecting index 1, the "Default" entry, passes the preset checks in CreateNewRule and
		/// ValidateRule even though the combo is disabled afterwards.
		/// </summary>
		private void InitRadarViewToPreset()
		{
			InitViewToPreset();
			comboToPresetName.Items.Add(DEFAULT_PRESET);
			comboToPresetName.SelectedIndex = 1;
        }

		private void InitViewToPreset(string nextTableName)
		{
			InitViewToPreset();

			HashSet<string> presets = DataProvider.GetPresetsByTable(nextTableName);

			// A null preset set leaves only the placeholder. Otherwise the names are copied and
			// listed in sorted order.
			if (presets != null)
			{
				var presetsReordered = new List<string>();
				presetsReordered.AddRange(presets);
				presetsReordered.Sort();
                
                foreach (string currentPreset in presetsReordered)
				{
					if (currentPreset.CompareTo("Custom") != 0) // "Custom is the presets and system sees it as preset, ignore it"
					{
						comboToPresetName.Items.Add(currentPreset);
					}
				}
			}
		}

		private void InitViewToPreset()
		{
			comboToPresetName.Items.Clear();
			comboToPresetName.Items.Add(SELECT_PRESET);
			comboToPresetName.SelectedIndex = 0;
			comboToPresetName.Enabled = true;
		}

		private void comboToPresetName_SelectionChangeCommitted(object sender, EventArgs e)
		{
			CreateNewRule();
		}


		private void comboToPresetName_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Returns early while either combo shows its placeholder, leaving the sort list as it
			// was. Otherwise it fills comboSortBy, after its placeholder, with the chosen preset's
			// columns, shown and sorted by header.
			if (comboToView.SelectedIndex <= 0 || comboToPresetName.SelectedIndex <= 0)
			{
				return;
			}

			var items = new List<SortByItem>();

			string tableName = ((CuViews)comboToView.Items[comboToView.SelectedIndex]).TableName;
			string presetName = comboToPresetName.Items[comboToPresetName.SelectedIndex].ToString();

			if (!string.IsNullOrEmpty(tableName) && !string.IsNullOrEmpty(presetName))
			{
				InitControlSortBy();

				foreach (string columnName in DataProvider.GetPresetsColumns(tableName, presetName))
				{
					string header = GetColumnHeader(tableName, columnName);

					items.Add(new SortByItem { ColumnHeader = header, ColumnName = columnName });
				}

				items.Sort((a, b) => a.ColumnHeader.CompareTo(b.ColumnHeader));

				comboSortBy.Items.AddRange(items.ToArray());
			}
        }

        private void CreateNewRule()
		{
			// All four required choices must be real selections, or NewRule stays unchanged.
			// Validity is still delivered, so an incomplete form is reported.
			if (comboToView.SelectedIndex > 0 && viewColumn1.ComboFromViewSelectedIndex > 0 &&
				viewColumn1.ComboFromColumnSelectedIndex > 0 && comboToPresetName.SelectedIndex > 0)
			{
				var tableTo = (CuViews)comboToView.Items[comboToView.SelectedIndex];
				// These fallback names are used only when the selected item is null.
				string tableNameTo = "Sessions";
				string tableDisplayNameTo = "Sessions";

				if (tableTo != null)
				{
					tableNameTo = tableTo.TableName;
					tableDisplayNameTo = tableTo.DisplayName;
				}

				var tableFrom = viewColumn1.ComboFromViewSelectedItem;
				string tableNameFrom = "Machines";
				string tableDisplayNameFrom = "Machines";

				if (tableFrom != null)
				{
					tableNameFrom = tableFrom.TableName;
					tableDisplayNameFrom = tableFrom.DisplayName;
				}

				string columnFrom = viewColumn1.ComboFromColumnSelectedItem;
				string columnTo = comboToPresetName.Items[comboToPresetName.SelectedIndex].ToString();

				// The placeholder has an empty ColumnName, so a rule with no sort column stores an
				// empty SortByColumn.
				var sortBy = (SortByItem)comboSortBy.Items[comboSortBy.SelectedIndex];

				var drillDownCell = new DrillDownCell
				{
					TableName = tableNameFrom,
					TableNameDisplay = tableDisplayNameFrom,
					ColumnOrPreset = columnFrom
				};


				// SortedType is computed from the header, so the placeholder maps to None. An
				// empty filter from viewColumn1 is stored as null.
				var drillDownToCell = new DrillDownToCell
				{
					TableName = tableNameTo,
					TableNameDisplay = tableDisplayNameTo,
					ColumnOrPreset = columnTo,
					SortedType = SetSortedType(sortBy.ColumnHeader),
					SortByColumn = sortBy.ColumnName,
					SortByColumnHeader = sortBy.ColumnHeader,
					Filter = viewColumn1.Filter == string.Empty ? null : viewColumn1.Filter
				};


				// When editing, NewRule is built on Current.ConfigElement instead of a fresh
				// element.
				if (Current != null)
				{
					NewRule = new DrillDownRules(Current.ConfigElement)
					{
						From = drillDownCell,
						To = drillDownToCell,
						IsIgnoreVirtualExpert = cbIgnoreVirtualExpert.Checked
                    };
				}
				else
				{
					NewRule = new DrillDownRules
					{
						From = drillDownCell,
						To = drillDownToCell,
						IsIgnoreVirtualExpert = cbIgnoreVirtualExpert.Checked
                    };
				}
			}

			DataValidity.Deliver();
        }

		/// <summary>
		/// Despite the parameter name, this takes a column header. The placeholder header gives
		/// None, and any real column gives the checked direction.
		/// </summary>
		private SortedType SetSortedType(string columnName)
		{
            if (columnName.CompareTo(SELECT_COLUMN) == 0)
			{
				return SortedType.None;
			}

			return rbAscending.Checked ? SortedType.Ascending : SortedType.Descending;
		}

		private Fallible ValidateRule()
		{
			// An incomplete form fails with an empty message.
			if (comboToView.SelectedIndex <= 0 || viewColumn1.ComboFromViewSelectedIndex <= 0
				|| viewColumn1.ComboFromColumnSelectedIndex <= 0 || comboToPresetName.SelectedIndex <= 0)
			{
				return Fallible.Failure("");
			}

			// The duplicate checks run for a new rule, and for an edited rule whenever NewRule
			// differs from Current by ==.
			if (Current == null || (Current != null && Current != NewRule))
			{
				if (ContainsDrillDownRule(NewRule))
				{
					return Fallible.Failure("You already have a drilldown from this column to that view. \n" +
                        "Please edit or remove it and then continue");
				}

				if (ContainsExpandRule(NewRule))
				{
					return Fallible.Failure("You already have a drilldown within this view. " +
					                        " \nPlease edit or remove it and then continue");
				}
			}
			return Fallible.Success("");
		}

		private string GetColumnHeader(string nextTableName, string columnName)
		{
			// Returns the header when it is set, otherwise the field's Name, otherwise the raw
			// column name when the schema has no such field.
			ZalriVioFieldDescriptor column = ZalriVioSchemaFactory.Schema.GetField(nextTableName, columnName);

			if (column == null)
			{
				return columnName;
			}

			if (!string.IsNullOrEmpty(column.Header))
			{
				return column.Header;
			}
			return column.Name;
		}

		/// <summary>
		/// Leaves only the placeholder, which has an empty ColumnName, selected and enabled. Preset
		/// columns are added after it by the preset handler.
		/// </summary>
		private void InitControlSortBy() // when sorting by the current row (empty string for current, non empty for drill down)
		{
            comboSortBy.Items.Clear();
            comboSortBy.Items.Add(new SortByItem { ColumnHeader = SELECT_COLUMN, ColumnName = string.Empty });
            comboSortBy.SelectedIndex = 0;
            comboSortBy.Enabled = true;
        }
        #endregion
	}
}
