/*
 * Edits the stress settings of one counter. Init loads a cached stress descriptor into the Inherit
 * checkbox, the severity-by and N/A combo boxes, and two threshold editors captioned Yellow and
 * Red. The change handlers then write user edits back onto that same descriptor object and mark
 * the counter info dirty. While m_IsInitializing is true the handlers skip this write-back, so
 * loading stored values does not count as an edit. The two threshold editors are cross-wired: each
 * one's change event runs the handler that adjusts the other, which keeps Yellow and Red in order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.Common.Enums;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using paConsole.UI.Common;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;

namespace paConsole.UI.StressSettings
{
    public partial class CounterStressSettingsControl : UserControl
    {
        private readonly FilterNotes m_NoteProvider;
        private CounterStressDescriptor m_UICounter;
        private string m_RealFilterName;
        /// <summary>
        /// True only while Init runs, so that filling the controls from stored settings neither
        /// writes back to UICounter nor sets Dirty.
        /// </summary>
        private bool m_IsInitializing;
        UICounterInfo m_CurrentCounterInfo;
        public CounterStressDescriptor UICounter
        {
            get { return m_UICounter; }
            set { m_UICounter = value; }
        }

        public CheckBoxX IsInherit { get { return cbxInherit; } }

        public event EventHandler CheckedChanged;

        public CounterStressSettingsControl()
        {
            m_NoteProvider = new FilterNotes();
            InitializeComponent();

            BindingList<CounterProperties> counterProperties = new BindingList<CounterProperties>();
            counterProperties.Add(new CounterProperties(ZalriVio.Common.Enums.CounterProperties.Avarage));
            counterProperties.Add(new CounterProperties(ZalriVio.Common.Enums.CounterProperties.AverageInHistory));
            counterProperties.Add(new CounterProperties(ZalriVio.Common.Enums.CounterProperties.CurrentValue));
            counterProperties.Add(new CounterProperties(ZalriVio.Common.Enums.CounterProperties.Default));
            counterProperties.Add(new CounterProperties(ZalriVio.Common.Enums.CounterProperties.Max));
            counterProperties.Add(new CounterProperties(ZalriVio.Common.Enums.CounterProperties.MaxInHistory));
            counterProperties.Add(new CounterProperties(ZalriVio.Common.Enums.CounterProperties.Min));

            // Each item wraps an enum value, and ValueMember "Value" makes SelectedValue the enum
            // itself. Init assigns that enum, and cbxSeverityBy_SelectedIndexChanged casts it
            // back. Any selection event raised by this binding finds UICounter still null and does
            // nothing.
            cbxSeverityBy.DataSource = counterProperties;
            cbxSeverityBy.DisplayMember = "DisplayName";
            cbxSeverityBy.ValueMember = "Value";
            // The items are the raw enum values, so Init can assign NAStressLevel to SelectedItem
            // directly and the handler can cast SelectedItem back.
            cbxNA.Items.AddRange(new object[] { CounterErrorStressLevel.Green, CounterErrorStressLevel.Yellow, CounterErrorStressLevel.Red });

        }

        /// <summary>
        /// Raised only when there is at least one subscriber.
        /// </summary>
        private void OnCheckedChanged()
        {
            if (CheckedChanged != null)
                CheckedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Must run before any edit handler, because the handlers use m_CurrentCounterInfo and
        /// UICounter. Any exception is logged rather than rethrown, so the control may be left
        /// partly filled.
        /// </summary>
        public void Init(UIStressState stressState, UICounterInfo uICounterInfo, CachedCounterStressSettings cachedCounter, string currentPath, string tableName)
        {
            try
            {
                m_CurrentCounterInfo = uICounterInfo;
                var counterField = cachedCounter.StressDescriptor;

                ZalriVioFieldDescriptor field = ZalriVioSchemaFactory.Schema.GetField(tableName, counterField.CounterName);
                UICounter = counterField;
                // The flag is set only after the schema lookup and the UICounter assignment. If
                // either of those throws, the finally block still clears it.
                m_IsInitializing = true;
                SetNoteText(counterField.CounterName);

                bool isReverse = field.IsReverseCounter();
                string numberFormat = field.GetCounterDescriptor().PaintStyle.NumberFormat;
                bool isInherit = cachedCounter.Inherited;

                if(isInherit)
                {
                    // For an inherited setting with no defining folder that is also not default
                    // settings, neither branch runs, and the checkbox text and m_RealFilterName
                    // keep their previous values.
                    if (cachedCounter.DefinedOnFolder != null)
                    {
                        cbxInherit.Text = m_RealFilterName = GetFilterOf(cachedCounter.DefinedOnFolder.RetrieveFullPath(),
                                                        currentPath, cachedCounter.StressDescriptor.FilterName, tableName);
                    }
                    else if (cachedCounter.IsDefaultSettings)
                    {
                        cbxInherit.Text = m_RealFilterName = "Inherit default settings";
                    }
                }
                else
                {
                    m_RealFilterName = "Inherit default settings";
                    cbxInherit.Text = m_RealFilterName;
                }

                // These assignments raise the selection handlers while m_IsInitializing is true,
                // so they only update the display.
                cbxNA.SelectedItem = counterField.NAStressLevel;
                cbxSeverityBy.SelectedValue = counterField.SeverityBy;
                // UICounter and counterField are the same object. The defaults filled in here are
                // therefore the mid and high values passed to the threshold Init calls below, and
                // they also stay in the descriptor.
                if(UICounter.MidValue == null)
                {
                    UICounter.MidValue = CounterThresholdDescriptor.DefaultMidValue;
                }
                if (UICounter.HighValue == null)
                {
                    UICounter.HighValue = CounterThresholdDescriptor.DefaultHighValue;
                }
                this.counterStressThresholdMid.Init(stressState, m_CurrentCounterInfo, counterField.CounterName, counterField.FilterName, counterField.MidValue, isReverse, numberFormat);
                this.counterStressThresholdHigh.Init(stressState, m_CurrentCounterInfo, counterField.CounterName, counterField.FilterName, counterField.HighValue, isReverse, numberFormat);
                this.counterStressThresholdMid.Caption.Text = "Yellow";
                this.counterStressThresholdHigh.Caption.Text = "Red";

                // Setting Checked raises cbxInherit_CheckedChanged only when the value actually
                // changes. The explicit DisableDetailedControls call after it applies the enabled
                // state in either case.
                this.cbxInherit.Checked = isInherit;
                this.counterStressThresholdHigh.InitSignAggSettings();
                this.counterStressThresholdMid.InitSignAggSettings();
                DisableDetailedControls(!isInherit);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during initialize selected folder stress settings filter.\r\n" + sxDebug.GetRecursiveException(ex));
            }
            finally
            {
                // This runs on success and on failure alike, so the threshold editors' events are
                // always re-enabled after Init.
                m_IsInitializing = false;
                this.counterStressThresholdHigh.EnableEvents();
                this.counterStressThresholdMid.EnableEvents();
            }
        }

        private void SetNoteText(string counterName)
        {
            string notelbl = m_NoteProvider.GetNote(counterName);
            this.lblNoteText.Text = notelbl;
            // The top note panel is collapsed when the note provider has no text (null or empty)
            // for this counter.
            this.splitContainer1.Panel1Collapsed = string.IsNullOrEmpty(notelbl);
        }

        /// <summary>
        /// Sets the Enabled state of the six detail controls to the argument. Both callers pass the
        /// negation of the Inherit checkbox state, so the details are editable only when Inherit is
        /// unchecked.
        /// </summary>
        private void DisableDetailedControls(bool enable)
        {
            this.counterStressThresholdHigh.Enabled = this.counterStressThresholdMid.Enabled =
                cbxSeverityBy.Enabled = cbxNA.Enabled = lblNA.Enabled =
                lblSeverityBy.Enabled = enable;

            // The second argument is false during Init and true for later toggles.
            counterStressThresholdHigh.ChangeInheritanceStatus(enable, !m_IsInitializing);
            counterStressThresholdMid.ChangeInheritanceStatus(enable, !m_IsInitializing); 
        }
        /// <summary>
        /// Builds the Inherit caption. For example, path "A\B", table "Computers", a current path
        /// equal to the real path (case-insensitive) gives "Inherit from 'A\B, All Computers'". A
        /// different current path with filter "F" gives "Inherit from 'A\B, F Computers'". Tables
        /// other than Computers and Sessions give just "Inherit from 'A\B'".
        /// </summary>
        private string GetFilterOf(string realPath,string currentPath, string filterName, string tableName)
        {
            string retValue = "Inherit from '" + realPath;
            if (String.Compare(tableName, "Computers", true) == 0 || String.Compare(tableName, "Sessions", true) == 0)
            {
                retValue += ", ";
                if ((string.Compare(realPath, currentPath, true) != 0))
                {
                    retValue += filterName;
                }
                else
                {
                    retValue += "All";
                }
                retValue += " " + tableName;
            }
            retValue += "'";
            return retValue;
        }

        private void cbxSeverityBy_SelectedIndexChanged(object sender, EventArgs e)
        {			
            if (UICounter != null && !m_IsInitializing)
            {
                UICounter.SeverityBy =  (ZalriVio.Common.Enums.CounterProperties)cbxSeverityBy.SelectedValue;
                m_CurrentCounterInfo.Dirty = true;
            }
        }
        /// <summary>
        /// Runs for user clicks and for the programmatic Checked change in Init. Subscribers are
        /// notified both times, but Dirty and UpdateStressMaxState are applied only outside Init.
        /// </summary>
        private void cbxInherit_CheckedChanged(object sender, EventArgs e)
        {
            DisableDetailedControls(!cbxInherit.Checked);
            OnCheckedChanged();

            if (!m_IsInitializing)
            {
                m_CurrentCounterInfo.Dirty = true;
                m_CurrentCounterInfo.UpdateStressMaxState();
            }
        }
        private void cbxNA_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (UICounter != null && !m_IsInitializing)
            {
                UICounter.NAStressLevel = (CounterErrorStressLevel)cbxNA.SelectedItem;
                m_CurrentCounterInfo.Dirty = true;
            }
        }
        /// <summary>
        /// Wired to the Yellow editor's event, and it adjusts Red. For a normal counter, Red is
        /// raised to Yellow: Yellow 70 with Red 60 gives Red 70. For a reverse counter, Red is
        /// lowered to Yellow: Yellow 50 with Red 60 gives Red 50. Nothing changes while the event
        /// reports the editor as disabled.
        /// </summary>
        private void counterStressThresholdHigh_OnCounterThresholdChanged(object sender, CounterThresholdChangedEventArgs e)
        {
            if (e.IsEnable && !e.IsReverseCounter)
            {
                if(e.NumValue > counterStressThresholdHigh.TresholdValue)
                {
                    counterStressThresholdHigh.TresholdValue = e.NumValue;
                }
            }
            else if (e.IsEnable && e.IsReverseCounter)
            {
                if (e.NumValue <= counterStressThresholdHigh.TresholdValue)
                {
                    counterStressThresholdHigh.TresholdValue = e.NumValue;
                }
            }
        }

        /// <summary>
        /// Wired to the Red editor's event, and it adjusts Yellow. For a normal counter, Yellow is
        /// lowered to Red: Red 40 with Yellow 50 gives Yellow 40. For a reverse counter, Yellow is
        /// raised to Red: Red 40 with Yellow 30 gives Yellow 40.
        /// </summary>
        private void counterStressThresholdMid_OnCounterThresholdChanged(object sender, CounterThresholdChangedEventArgs e)
        {
            if (e.IsEnable && !e.IsReverseCounter)
            {
                if (e.NumValue < counterStressThresholdMid.TresholdValue)
                {
                    counterStressThresholdMid.TresholdValue = e.NumValue;
                }
            }
            else if (e.IsEnable && e.IsReverseCounter)
            {
                if (e.NumValue >= counterStressThresholdMid.TresholdValue)
                {
                    counterStressThresholdMid.TresholdValue = e.NumValue;
                }
            }
        }
    }
}
