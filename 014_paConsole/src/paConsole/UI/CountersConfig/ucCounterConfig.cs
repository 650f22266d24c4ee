/*
 * Edits how one table column is shown as a counter: severity thresholds, counter display type, and
 * which counter property feeds the display and the severity colour. InitDemeRecord builds a
 * template record first, and Init then uses it to decide whether the selected column is a counter,
 * showing either the threshold editor tab or a description-only tab. Edits go straight back into
 * ColumnSettingsItem.NewCounterConfig through the value-change and selection handlers, and the two
 * preview controls are refreshed after threshold or type changes. If InitDemeRecord has not
 * succeeded before Init, every column is treated as a non-counter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using System.Diagnostics;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using paConsole.UI.Settings;
using CalnoRix.ZalriVio.Client.ServerWS;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;
using CalnoRix.General;
using eCounterProperties = ZalriVio.Common.Enums.CounterProperties;

namespace paConsole.UI.CountersConfig
{
    public partial class ucCounterConfig : UserControl
    {
        /// <summary>
        /// True when the template record holds a ReverseSeverityPerfCounter for the column; then
        /// the Medium box edits SeverityHighValue, the High box edits SeverityMidValue, and the
        /// crossing check is inverted.
        /// </summary>
        private bool bIsReverseCounter = false;

        /* Props */
        public ColumnSettingsItem ColumnSettingsItem { get; set; }
        /// <summary>
        /// Set by Init from the column's table name; GetCounterDescription turns it back into a
        /// table name for the schema lookup.
        /// </summary>
        public eEntityType eEntityType { get; set; }
        paConsoleEngine _Engine = null;
        /// <summary>
        /// Template record from InitDemeRecord; IsCounter looks column names up in its Counters,
        /// and while it is null no column counts as a counter.
        /// </summary>
        paRecord demeRecord = null;
        /// <summary>
        /// Set while Init loads stored thresholds into the numeric boxes, so their ValueChanged
        /// handlers neither write back nor push the other threshold.
        /// </summary>
        bool initializing = false;
        /// <summary>
        /// Fetched only on the first Init with a non-null column and kept after that; later Init
        /// calls do not reload it.
        /// </summary>
        TableCountersCalcSettings defaultSettingsForTable = null;

        public ucCounterConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On failure a message box is shown and demeRecord keeps its previous value.
        /// </summary>
        public void InitDemeRecord(eEntityType type)
        {
            try
            {
                demeRecord = paRecord.CreateDemeRecord(type);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error creating record template.\r\nRecord type: {0}\r\n{1}", type, ex.GetRecursiveException()));
            }
        }

        /// <summary>
        /// A null column clears the previews and shows an empty regular tab; otherwise the entity
        /// type and table defaults are resolved before the counter check.
        /// </summary>
        public void Init(ColumnSettingsItem selectedColumn, paConsoleEngine engine)
        {
            try
            {
                _Engine = engine;
                if (selectedColumn == null)
                {
                    Clear();
                    return; 
                }

                eEntityType = ZalriVioSchema.TableNameToEntityType(selectedColumn.TableName);
                if (defaultSettingsForTable == null)
                {
                    defaultSettingsForTable = CountersCalcSettings.GetDefaultCountersForEntity(eEntityType);
                }

                /* Init Controls */
                ColumnSettingsItem = selectedColumn;
                bool bIsReverse = false;
                bool isCounter = IsCounter(selectedColumn.ColumnName, out bIsReverse);

                if (isCounter)
                {
                    // The range is widened before Value is assigned, because assigning a Value
                    // outside Minimum/Maximum throws; the catch below would then report it.
                    // Minimum 0 keeps the ulong rounding properties valid.
                    MidValue.Maximum = HighValue.Maximum = Convert.ToDecimal(Int64.MaxValue);
                    MidValue.Minimum = HighValue.Minimum = 0;

                    bIsReverseCounter = bIsReverse;
                    CounterConfig config = ColumnSettingsItem.NewCounterConfig;
                    // Assigning Value raises ValueChanged, so the flag must be set before these
                    // assignments; the finally block clears it even on error.
                    initializing = true;
                    if (!bIsReverseCounter)
                    {
                        midPrev.Init(config, bIsReverse, config.SeverityMidValue);
                        highPrev.Init(config, bIsReverse, config.SeverityHighValue);

                        MidValue.Value = ColumnSettingsItem.NewCounterConfig.SeverityMidValue;
                        HighValue.Value = ColumnSettingsItem.NewCounterConfig.SeverityHighValue;
                    }
                    else
                    {
                        midPrev.Init(config, bIsReverse, config.SeverityHighValue);
                        highPrev.Init(config, bIsReverse, config.SeverityMidValue);

                        MidValue.Value = ColumnSettingsItem.NewCounterConfig.SeverityHighValue;
                        HighValue.Value = ColumnSettingsItem.NewCounterConfig.SeverityMidValue;
                    }

                    // The combo handlers do not check initializing, so selecting items here writes
                    // the selected values back into NewCounterConfig.
                    InitCombos();

                    bool isBytes = ColumnSettingsItem.NewCounterConfig.NumberFormat == "Bytes";

                    // For byte counters one arrow click steps by 10 × 1024 × 1024 = 10,485,760, so
                    // the user is not stepping one byte at a time.
                    MidValue.Increment = isBytes ? 10 * 1024 * 1024 : 1; //because in bytes
                    HighValue.Increment = isBytes ? 10 * 1024 * 1024 : 1; //because in bytes

                    txtDescription.Text = GetCounterDescription();
                    // The designer hides the tab strip, so selecting a tab is the only way the
                    // visible page changes.
                    tabControl1.SelectedTab = tabCounter;
                }
                else
                {
                    textDescriptionRegular.Text = GetCounterDescription();
                    tabControl1.SelectedTab = tabRegular;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during init Counter Config Control. " + ex.GetRecursiveException(), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                initializing = false;
            }
        }

        /// <summary>
        /// Returns false for an empty name, a missing template record, a counter absent from the
        /// template, or a SeverityLevelCounter.
        /// </summary>
        bool IsCounter(string counterName, out bool reverse)
        {
            reverse = false;
            paRecord record = demeRecord;
            if (string.IsNullOrEmpty(counterName) || record == null)
            {
                return false;
            }

            PerfCounter value;
            if (record.Counters.TryGetValue(counterName, out value) == false)
            {
                return false;
            }

            if (value is CalnoRix.ZalriVio.Client.SeverityLevelCounter) //not used for this!
            {
                return false;
            }

            reverse = value is ReverseSeverityPerfCounter;
            return true;
        }

        /// <summary>
        /// Leaves the numeric boxes and combos as they were; only the description and the previews
        /// are reset.
        /// </summary>
        void Clear()
        {
            textDescriptionRegular.Text = string.Empty;
            tabControl1.SelectedTab = tabRegular;

            midPrev.Clear();
            highPrev.Clear();
        }

        void InitCombos()
        {
            // The lists are rebuilt before selection because the Default entry's text depends on
            // the current column's defaults.
            InitComboList();

            comboCalculation.SelectedIndex = GetIndexOfCounterProperties(ColumnSettingsItem.NewCounterConfig.SeverityValue, comboCalculation);
            comboDisplayed.SelectedIndex = GetIndexOfCounterProperties(ColumnSettingsItem.NewCounterConfig.DisplayValue, comboDisplayed);

            bool retbarGraph = ColumnSettingsItem.NewCounterConfig.eType == eCounterDisplayType.MeterBar;
            if (retbarGraph)
            {
                comboCounterType.SelectedItem = "Bar";
            }
            else
            {
                comboCounterType.SelectedItem = "Graph";
            }
        }

        /// <summary>
        ///  Add all enum options in the combos
        /// </summary>
        void InitComboList()
        {
            // The lists are cleared first so that repeated Init calls do not accumulate duplicate
            // entries.
            comboCalculation.Items.Clear();
            comboDisplayed.Items.Clear();
            comboCounterType.Items.Clear();
            foreach (object o in Enum.GetValues(typeof(eCounterProperties)))
            {
                eCounterProperties val = (eCounterProperties)o;
                if (val == eCounterProperties.None)
                {
                    continue; //do not add None as an option because it doesn't make sense there
                }
                // Each combo gets its own item because the Default entry text differs: calculation
                // items show the severity default, display items the display default.
                MyComboboxItem item = new MyComboboxItem { Text = GetTextOfCounterProp(val, true), Value = val };
                comboCalculation.Items.Add(item);

                MyComboboxItem item2 = new MyComboboxItem { Text = GetTextOfCounterProp(val, false), Value = val };
                comboDisplayed.Items.Add(item2);
            }

            foreach (object o in Enum.GetValues(typeof(eCounterDisplayType)))
            {
                eCounterDisplayType val = (eCounterDisplayType)o;

                comboCounterType.Items.Add(val.ToString());
            }
        }

        /// <summary>
        /// Linear scan by position; returns 0 when no item matches, for example for None, which is
        /// never listed.
        /// </summary>
        int GetIndexOfCounterProperties(eCounterProperties val, ComboBox combo)
        {
            int index = 0;
            foreach (object o in combo.Items)
            {
                MyComboboxItem comboItem = o as MyComboboxItem;
                if (comboItem != null && comboItem.Value != null)
                {
                    if (val == (eCounterProperties)comboItem.Value)
                    {
                        return index;
                    }
                }

                ++index;
            }

            return 0;
        }

        /// <summary>
        /// The Default entry embeds the resolved default, e.g. "Default (Average In History)" when
        /// the table default severity is None; values not listed return an empty string.
        /// </summary>
        string GetTextOfCounterProp(eCounterProperties val, bool bIsCalcProperty)
        {
            switch (val)
            {
                case eCounterProperties.Default:
                    {
                        string defaultForCounter = GetDefaultForCounter(bIsCalcProperty);

                        return string.Format("Default ({0})", defaultForCounter);
                    }
                case eCounterProperties.CurrentValue:
                    return "Current Value";
                case eCounterProperties.Max:
                    return "Max";
                case eCounterProperties.Min:
                    return "Min";
                case eCounterProperties.MaxInHistory:
                    return "Max In History";
                case eCounterProperties.Avarage:
                    return "Average";
                case eCounterProperties.AverageInHistory:
                    return "Average In History";
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks the column up in the table defaults; a None default falls back to AverageInHistory
        /// for severity and CurrentValue for display. Any exception, such as a missing key, is
        /// traced and yields an empty string, so the entry reads "Default ()".
        /// </summary>
        string GetDefaultForCounter(bool bIsCalcProperty)
        {
            try
            {
                var defaultForCounter = defaultSettingsForTable.CountersSettings[ColumnSettingsItem.ColumnName];
                if (bIsCalcProperty && defaultForCounter.SeverityValue != eCounterProperties.None)
                {
                    return GetTextOfCounterProp(defaultForCounter.SeverityValue, bIsCalcProperty);
                }

                if (bIsCalcProperty
                    && defaultForCounter.SeverityValue == eCounterProperties.None)
                {
                    return GetTextOfCounterProp(eCounterProperties.AverageInHistory, bIsCalcProperty);
                }

                if (!bIsCalcProperty && defaultForCounter.DisplayValue != eCounterProperties.None)
                {
                    return GetTextOfCounterProp(defaultForCounter.DisplayValue, bIsCalcProperty);
                }

                if (!bIsCalcProperty
                    && defaultForCounter.DisplayValue == eCounterProperties.None)
                {
                    return GetTextOfCounterProp(eCounterProperties.CurrentValue, bIsCalcProperty);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during GetDefaultForCounter in ucCounterConfig. " + ex.GetRecursiveException());
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null when the schema properties, the table or the column entry is missing, or
        /// when the lookup throws; the caller puts that result in a text box.
        /// </summary>
        string GetCounterDescription()
        {
            try
            {
                ZalriVioSchemaProperties props = ZalriVioSchemaProperties.Current;
                string tableName = ZalriVioSchema.EntityTypeToTableName(eEntityType);
                if (props == null || props[tableName] == null || props[tableName][ColumnSettingsItem.ColumnName] == null)
                {
                    return null;
                }
                return props[tableName][ColumnSettingsItem.ColumnName].Description;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during GetTextOfColumn in ucCounterConfig. " + ex.GetRecursiveException());
                return null;
            }
        }

        /// <summary>
        /// Rounds half away from zero before the cast, e.g. 2.5 becomes 3; Minimum 0 keeps the cast
        /// from seeing a negative value.
        /// </summary>
        public ulong HighValueRound
        {
            get
            {
                return (ulong)Math.Round(HighValue.Value, MidpointRounding.AwayFromZero);
            }
        }

        public ulong MidValueRound
        {
            get
            {
                return (ulong)Math.Round(MidValue.Value, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Writes the threshold, updates its preview and, if the order is now crossed, moves the
        /// High box. That assignment fires HighValue_ValueChanged, which writes the same number;
        /// its own crossing check then finds the values equal and stops.
        /// </summary>
        private void MidValue_ValueChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            if (!bIsReverseCounter)
            {
                ColumnSettingsItem.NewCounterConfig.SeverityMidValue = MidValueRound;
            }
            else
            {
                ColumnSettingsItem.NewCounterConfig.SeverityHighValue = MidValueRound;
            }

            midPrev.SetCounterValue(MidValueRound);

            // Example, normal counter: High is 80 and Medium is raised to 90, so 90 > 80 and High
            // becomes 90.
            if (IsThresholdCrossed())
            {
                HighValue.Value = MidValueRound;
            }

            midPrev.RefreshImage();
            highPrev.RefreshImage();
        }

        /// <summary>
        /// Mirror of MidValue_ValueChanged: a crossing pulls the Medium box to the new High value.
        /// </summary>
        private void HighValue_ValueChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            if (!bIsReverseCounter)
            {
                ColumnSettingsItem.NewCounterConfig.SeverityHighValue = HighValueRound;
            }
            else
            {
                ColumnSettingsItem.NewCounterConfig.SeverityMidValue = HighValueRound;
            }

            highPrev.SetCounterValue(HighValueRound);

            if (IsThresholdCrossed())
            {
                MidValue.Value = HighValueRound;
            }

            midPrev.RefreshImage();
            highPrev.RefreshImage();
        }

        /// <summary>
        /// Normal counters need Medium ≤ High; reverse counters need High ≤ Medium, because their
        /// boxes hold swapped severity fields.
        /// </summary>
        bool IsThresholdCrossed()
        {
            bool bres = false;
            if (!bIsReverseCounter)
            {
                bres = (MidValue.Value > HighValue.Value);
            }
            else
            {
                bres = (HighValue.Value > MidValue.Value);
            }

            return bres;
        }

        /// <summary>
        /// Returns None when nothing is selected or the selection is not a MyComboboxItem.
        /// </summary>
        eCounterProperties GetSelectedValue(ComboBox combo)
        {
            MyComboboxItem item = combo.SelectedItem as MyComboboxItem;
            if (item == null)
            {
                return eCounterProperties.None;
            }

            eCounterProperties val = (eCounterProperties)item.Value;
            return val;
        }

        private void comboCounterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any selection other than "Bar" stores LineGraph; the previews are redrawn so they
            // show the new type.
            ColumnSettingsItem.NewCounterConfig.eType = comboCounterType.SelectedItem.ToString() == "Bar" ? eCounterDisplayType.MeterBar : eCounterDisplayType.LineGraph;
            midPrev.RefreshImage();
            highPrev.RefreshImage();
            
        }

        private void comboDisplayed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stored at once with no preview refresh; None is stored when nothing is selected.
            ColumnSettingsItem.NewCounterConfig.DisplayValue = GetSelectedValue(comboDisplayed);
        }

        private void comboCalculation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the property used for severity colouring; None is stored when nothing is
            // selected.
            ColumnSettingsItem.NewCounterConfig.SeverityValue = GetSelectedValue(comboCalculation);
	 }
    }
}
