/*
 * A WinForms drop-down panel that explains one grid cell's counter: a header with the counter name
 * and formatted value, an optional problem description, a grid of contributing stress counters,
 * and Virtual Expert links for navigation and script actions, separated by dashed labels.
 * ShowCounterInfo runs the steps in a fixed order: problem description, then the stress grid (or
 * hiding it when there is no counter), then the recommendation panels, then widening for long
 * column names. Later steps read the Visible flags that earlier steps set, so reordering them
 * changes which sections and separators appear. Grid rows accumulate in m_buildinglist, which this
 * class only appends to. Clicks leave the control through the SwitchToStressSettings and
 * DrillDownWithContextual events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using log4net;
using CalnoRix;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Core.ADM;

namespace paConsole.UI
{
    /// <summary>
    /// The control is filled in place by the Show methods after construction; every section starts
    /// visible from the designer and is only hidden by code.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")] // Can not resolve this warning because it is relatedto the design forms.
    public class CounterDropDownInfo : UserControl
    {
        /// <summary>
        /// Upper bound on recommendation links per panel; BuildRecomendationLinkLable looks at no
        /// more than the first five rules.
        /// </summary>
        private const int maxDisplayedRules = 5;
        /// <summary>
        /// Column names longer than this many characters widen the control in ShowCounterInfo.
        /// </summary>
        private const int maxSymbolLenght = 30;
        /// <summary>
        /// Pixels added per character beyond maxSymbolLenght; a 40-character name adds (40 - 30) *
        /// 3 = 30 pixels.
        /// </summary>
        private const int deltaSizeForExcededSymbol = 3;
        /// <summary>
        /// Text that GetSeverityName returns for eSeverityLevel.Warning; it starts the
        /// threshold-crossed line.
        /// </summary>
        private const string WarningSeverityName = "Yellow";
        private const string CriticalSeverityName = "Red";
        /// <summary>
        /// Starting text for all three separator labels; BuildSplitString counts its "- " pairs to
        /// rescale it when the control widens.
        /// </summary>
        private const string splitStringLenght = "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -";

        /// <summary>
        /// A single logger for the type, used by the two Show methods before they rethrow.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Record of the cell being shown, taken from settings.oRecord; simulated threshold lookups
        /// and the same-table ordering of navigation rules depend on it.
        /// </summary>
        private paRecord m_record;
        private string m_columnName;
        /// <summary>
        /// Engine passed in by either Show method; the cell-click handler ignores clicks while it
        /// is null, and the action-availability check reads its store.
        /// </summary>
        private paConsoleEngine m_engine;
        /// <summary>
        /// Data source of dgCounters; rows are appended for every Show call and the first row
        /// drives ShowStressSettingsForm.
        /// </summary>
        private BindingList<CounterInfoToDisplay> m_buildinglist = new BindingList<CounterInfoToDisplay>();
        /// <summary>
        /// Configuration read on every Show call to decide whether the problem description and the
        /// Virtual Expert sections appear.
        /// </summary>
        private IVirtualExpertConfigurationComponent m_virtualExpertConfigurationComponent;
        public event EventHandler<SwitchToStressSettingsEventArgs> SwitchToStressSettings;
        public event EventHandler<VirtualExpertLink> DrillDownWithContextual;
        /// <summary>
        /// Backing field of MouseOn; the Enter handler sets it to true and the Leave handler sets
        /// it to false.
        /// </summary>
        private bool m_mouseOn;

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.DataGridViewX dgCounters;
        private DevComponents.DotNetBar.LabelX lblTotalWeight;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel1;
        private DevComponents.DotNetBar.LabelX lblCounterName;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.Panel linkPanelNavigation;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel pnStressGrid;
        private System.Windows.Forms.TableLayoutPanel counterDrillDownListPanel;
        private System.Windows.Forms.TableLayoutPanel pnVirtualExpert;
        private System.Windows.Forms.Label labelScriptAction;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelVE2;
        private System.Windows.Forms.PictureBox picVirtualExpert;
        private System.Windows.Forms.Label labelVE1;
        private System.Windows.Forms.TableLayoutPanel expertActionListPanel;
        private System.Windows.Forms.Panel linkPanelAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private paConsole.UI.StressSettings.ucProblemDescription ucProblemDescription1;
        private System.Windows.Forms.Label labelSplitProblem;
        private System.Windows.Forms.Label lableSplitStress;
        private System.Windows.Forms.Label lableSplitAction;
        private System.Windows.Forms.DataGridViewTextBoxColumn CounterNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value;
        private System.Windows.Forms.DataGridViewImageColumn SettingColumn;
        private System.Windows.Forms.Label lblThresholdCrossed;

        public bool MouseOn
        {
            get { return m_mouseOn; }
            set { m_mouseOn = value; }
        }
        /// <summary>
        /// InitializeComponent has to run first because InitializeComponentEx writes text into the
        /// labels it creates. Turning off AutoGenerateColumns keeps the grid to its three designer
        /// columns instead of one column per CounterInfoToDisplay property.
        /// </summary>
        public CounterDropDownInfo(IVirtualExpertConfigurationComponent virtualExpertConfigurationComponent)
        {
            m_virtualExpertConfigurationComponent = virtualExpertConfigurationComponent;
            InitializeComponent();
            InitializeComponentEx();
            dgCounters.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Shows only the stress grid for a counter that must be non-null, then hides the problem
        /// description, the Virtual Expert panels and every separator. m_record is not set here;
        /// the stressed path reads only GetCounterThresholdInfo, so it does not need the record.
        /// </summary>
        public void ShowOnlyStressLevelCounterInfo(PerfCounter counter, paConsoleEngine engine)
        {
            m_engine = engine;
            ShowContextualRecommendationsForm(counter, true);
            pnVirtualExpert.Visible = false;
            counterDrillDownListPanel.Visible = false;
            expertActionListPanel.Visible = false;
            lableSplitAction.Visible = false;
            labelSplitProblem.Visible = false;
            lableSplitStress.Visible = false;
            ucProblemDescription1.Visible = false;
        }

        /// <summary>
        /// With the default false, the header panel docks right and is anchored top-left instead of
        /// filling its row.
        /// </summary>
        public void SetDock(bool shouldSetDock = false)
        {
            if (shouldSetDock)
            {
                flowLayoutPanel2.Dock = DockStyle.Fill;
            }
            else
            {
                flowLayoutPanel2.Dock = DockStyle.Right;
                flowLayoutPanel2.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            }
        }

        /// <summary>
        /// Full fill of the drop-down. settings must be non-null, while counter may be null; a null
        /// counter skips the stress grid and the threshold line. isStressed needs both a counter
        /// and settings.WithStress. Any exception is logged and then rethrown to the caller.
        /// </summary>
        public void ShowCounterInfo(PerfCounter counter, paConsoleEngine engine, DrillDownViewSettings settings, eSeverityLevel severityLevel, string description)
        {
            try
            {
                bool shouldDisplayStressInfo = counter != null;
                bool isStressed = shouldDisplayStressInfo && settings.WithStress;
                lblCounterName.Text = settings.ColumnName;
                this.m_record = settings.oRecord;
                this.m_columnName = settings.ColumnName;
                this.m_engine = engine;

                // Runs before the stress step, because on a null counter it hides
                // lableSplitStress, and InitExpertRecommendations later only narrows that flag.
                InitProblemDescription(counter, isStressed, description);

                if (counter != null)
                {
                    InitStressSettings(counter, shouldDisplayStressInfo, isStressed, settings.IsScoreColumn, settings.IsConfigurableStressColumn);
                }
                else
                {
                    lblThresholdCrossed.Visible = false;
                    pnStressGrid.Visible = false;
                }

                // Runs after the stress step so that its own separator logic sees the stress
                // splitter's final visibility.
                InitExpertRecommendations(settings, severityLevel);

                if (settings.ColumnName.Length > maxSymbolLenght)
                {
                    // For example, a 34-character column name gives (34 - 30) * 3 = 12 extra
                    // pixels.
                    var sizeDelta = (settings.ColumnName.Length - maxSymbolLenght) * deltaSizeForExcededSymbol;
                    AdjustSize(sizeDelta);
                }
            }
            catch (Exception ex)
            {
                m_log.Error("Error during init dropDown Counter info.", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Raises the minimum width of the control, the outer flow panel, the header table, the
        /// problem description and two separators by delta, so auto-size cannot shrink them back.
        /// Both separators' dash strings are regenerated from the old and new widths, and then
        /// layout runs once. lableSplitStress keeps its original text.
        /// </summary>
        public void AdjustSize(int delta)
        {
            int currentWidth = this.ClientSize.Width;
            int newWidth = currentWidth + delta;
            this.MinimumSize = new Size(newWidth, 0);
            flowLayoutPanel1.MinimumSize = new Size(newWidth, 0);
            tableLayoutPanel2.MinimumSize = new Size(newWidth, 0);
            // currentWidth is read before the minimum sizes change, so BuildSplitString gets a
            // real old-to-new ratio.
            labelSplitProblem.Text = BuildSplitString("- ", labelSplitProblem.Text, currentWidth, newWidth);
            lableSplitAction.Text = BuildSplitString("- ", lableSplitAction.Text, currentWidth, newWidth);
            labelSplitProblem.MinimumSize = new Size(newWidth, 0);
            lableSplitAction.MinimumSize = new Size(newWidth, 0);
            ucProblemDescription1.MinimumSize = new Size(newWidth, 0);
            this.PerformLayout();
        }

        /// <summary>
        /// Scales the number of "- " pairs in text by newWidth / oldWidth, using integer division
        /// after the multiplication, and adds two pairs of slack. For example, 50 pairs going from
        /// 316 to 346 pixels gives 50 * 346 / 316 = 54, plus 2, so 56 pairs. oldWidth must be
        /// non-zero. The output always uses "- " whatever pattern is passed.
        /// </summary>
        private string BuildSplitString(string pattern, string text, int oldWidth, int newWidth)
        {
            StringBuilder splitLine = new StringBuilder();
            int partsCount = CountStringOccurrences(text, pattern) * newWidth / oldWidth + 2;
            for (int i = 0; i < partsCount; i++)
            {
                splitLine.Append("- ");
            }
            return splitLine.ToString();
        }

        /// <summary>
        /// Counts non-overlapping matches by jumping past each one; "- - -" with "- " gives 2,
        /// because the last dash has no trailing space. pattern must be non-empty, since the search
        /// position advances by its length.
        /// </summary>
        public static int CountStringOccurrences(string text, string pattern)
        {
            int count = 0;
            int position = 0;
            while ((position = text.IndexOf(pattern, position)) != -1)
            {
                position += pattern.Length;
                count++;
            }
            return count;
        }

        /// <summary>
        /// The problem description is shown only when both the Virtual Expert and the
        /// problem-description settings are on. With no counter, the caller's description is used.
        /// A stressed counter prefers its real threshold info and falls back to the simulated info,
        /// then to the caller's text. A non-stressed counter uses only the simulated info and hides
        /// the panel when that info has no description.
        /// </summary>
        private void InitProblemDescription(PerfCounter counter, bool isStressed, string description)
        {
            bool showProblemDescription = m_virtualExpertConfigurationComponent.Object.EnableVirtualExpert && m_virtualExpertConfigurationComponent.Object.DisplayProblemDescription;

            if (counter == null)
            {
                if (!showProblemDescription)
                {
                    HideProblemDescription();
                }
                else
                {
                    ucProblemDescription1.Init(description);
                }

                // With no counter there is no stress grid, so the splitter under it is hidden in
                // both branches.
                lableSplitStress.Visible = false;
                return;
            }

            if (!showProblemDescription)
            {
                HideProblemDescription();
                return;
            }

            StressedCounterInfo counterInfo = null;
            if (isStressed)
            {
                counterInfo = counter.GetCounterThresholdInfo();
                if (counterInfo == null)
                {
                    counterInfo = counter.GetSimulatedCounterThresholdInfo(m_record);
                }

                if (counterInfo == null)
                {
                    // Neither real nor simulated threshold info exists, so the caller's
                    // description is used as a fallback.
                    ucProblemDescription1.Init(description);
                }
                else
                if (!counterInfo.ProblemDescription.IsNullOrEmpty())
                {
                    ucProblemDescription1.Init(counterInfo.ProblemDescription);
                }
                else
                {
                    HideProblemDescription(); // no analytics problem description, so don't need to layout this message panel
                }
            }
            else
            {
                counterInfo = counter.GetSimulatedCounterThresholdInfo(m_record);

                if (counterInfo != null && !counterInfo.ProblemDescription.IsNullOrEmpty())
                {
                    ucProblemDescription1.Init(counterInfo.ProblemDescription);
                }
                else
                {
                    HideProblemDescription(); // no analytics problem description, so don't need to layout this message panel
                }
            }
        }

        private void HideProblemDescription()
        {
            ucProblemDescription1.Visible = false;
            labelSplitProblem.Visible = false; // if no problem description, don't show split line on the top
        }

        /// <summary>
        /// Both link lists are hidden when the Virtual Expert is off, or when neither contextual
        /// navigation nor script actions is enabled. Otherwise each Init method hides its own panel
        /// when it has nothing to list. The tag-based setting only filters action rules and never
        /// enables a panel on its own.
        /// </summary>
        private void InitExpertRecommendations(DrillDownViewSettings settings, eSeverityLevel severityLevel)
        {
            // display or not expert stuff
            bool displayNavigateToTables = m_virtualExpertConfigurationComponent.Object.EnableRecommendationsToRunActions;
            bool displayNavigateToContextual = m_virtualExpertConfigurationComponent.Object.EnableRecommendationsForContextualNavigation;
            bool displayTagBasedRecommendations = m_virtualExpertConfigurationComponent.Object.EnableTagBasedRecommendations;
            if (!m_virtualExpertConfigurationComponent.Object.EnableVirtualExpert || (!displayNavigateToContextual && !displayNavigateToTables))
            {
                counterDrillDownListPanel.Visible = false;
                expertActionListPanel.Visible = false;
            }
            else
            {
                InitContextualRecommendationsControls(displayNavigateToContextual, settings.NavigationRules);
                InitRecommendationActionsControls(displayNavigateToTables, settings.ActionsRules, displayTagBasedRecommendations);
            }

            // The title panel follows the lists: it is visible only if at least one of them
            // survived.
            bool displayPanel = counterDrillDownListPanel.Visible || expertActionListPanel.Visible;
            bool hideVirtualExpertTitle = displayPanel && severityLevel == eSeverityLevel.Normal;
            pnVirtualExpert.Visible = displayPanel;
            // If the counter is normal, we shouldn't display the VE icon
            if (hideVirtualExpertTitle)
            {
                // In the designer layout, cell (0,0) holds the icon, which spans both rows, and
                // cell (1,1) holds the second title line. Removing both and dropping a row leaves
                // labelVE1 alone as a plain heading. The removal is by cell position, so it
                // assumes the designer layout is unchanged.
                pnVirtualExpert.Controls.Remove(pnVirtualExpert.GetControlFromPosition(0, 0));
                pnVirtualExpert.Controls.Remove(pnVirtualExpert.GetControlFromPosition(1, 1));
                --pnVirtualExpert.RowCount;
                pnVirtualExpert.Margin = new Padding(6, 6, 3, 0);
                labelVE1.Dock = DockStyle.Left;
                labelVE1.Text = "Recommended Actions:";
                labelScriptAction.Text = "Run Script Action:";
                pnVirtualExpert.AutoSize = true;
                pnVirtualExpert.Invalidate();
            }
            // This can only hide the stress splitter, never show it again, so an earlier decision
            // to hide it stands.
            if (lableSplitStress.Visible)
            {                
                lableSplitStress.Visible = displayPanel;
            }

            // In the flow order the action splitter sits between the action list and the
            // navigation list, so it is needed only when both are visible.
            lableSplitAction.Visible = expertActionListPanel.Visible && counterDrillDownListPanel.Visible;
        }

        /// <summary>
        /// Needs the contextual setting and at least one rule. Rules that target the current
        /// record's table are listed first, and all of them are built as navigation links, up to
        /// the cap.
        /// </summary>
        private void InitContextualRecommendationsControls(bool isContextualNavigationType, List<SuggestedDrillDownEventArgs> contextualRules)
        {
            if (!isContextualNavigationType || contextualRules == null || contextualRules.Count == 0)
            {
                counterDrillDownListPanel.Visible = false;
                return;
            }

            var rulesByPriority = ReorderRecommendationsByChangingToTablePriority(contextualRules);

            BuildRecomendationLinkLable(rulesByPriority, linkPanelNavigation, true);
        }

        /// <summary>
        /// RemoveAll edits the caller's settings.ActionsRules list in place. Rules whose action id
        /// is missing from the engine's store are dropped first, then tag-based rules if that
        /// setting is off. The panel is hidden when the setting is off or no rule remains.
        /// </summary>
        private void InitRecommendationActionsControls(bool displayActions, List<SuggestedDrillDownEventArgs> rules, bool displayTagBasedRecommendations)
        {
            // Remove rules whose action is not available in the store
            rules?.RemoveAll(rule => !IsActionAvailable(rule));

            //remove tag-based rules in case of tagBasedRecommendationsEnabled==false
            if (!displayTagBasedRecommendations)
            {
                rules?.RemoveAll(rule => rule.To.IsTagBased);
            }

            if (!displayActions || rules == null || rules.Count == 0)
            {
                expertActionListPanel.Visible = false;
                return;
            }

            BuildRecomendationLinkLable(rules, linkPanelAction);
        }

        /// <summary>
        /// A column that is both a score column and configurable stress hides the threshold label,
        /// the grid and the stress splitter. Every other column fills the grid through
        /// ShowContextualRecommendationsForm using the stressed flag.
        /// </summary>
        private void InitStressSettings(PerfCounter counter, bool shouldDisplayStressInfo, bool isStressed, bool isScoreColumn, bool isConfigurableStressColumn)
        {
            if (true == isScoreColumn && true == isConfigurableStressColumn)
            {
                lblThresholdCrossed.Visible = false;
                pnStressGrid.Visible = false;
                lableSplitStress.Visible = false;
                if (shouldDisplayStressInfo && counter.CounterName != "SeverityLevel")
                {
                    if (!isScoreColumn || !isConfigurableStressColumn)
                    {
                        MapToConfigurableStressCounterInfo(counter);
                    }
                }
            }
            else
            {
                ShowContextualRecommendationsForm(counter, isStressed);
            }
        }

        /// <summary>
        /// Adds one grid row built from the counter's info without threshold data, with its folder
        /// GUID set to Guid.Empty's string form.
        /// </summary>
        private void MapToConfigurableStressCounterInfo(PerfCounter counter)
        {
            StressedCounterInfo stressedCounterInfo = counter.GetCounterWithoutThresholdInfo();
            if (stressedCounterInfo != null)
            {
                stressedCounterInfo.SettingsFolderGuid = Guid.Empty.ToString();
                m_buildinglist.Add(MapToCounterInfoToDisplay(stressedCounterInfo));
            }
        }

        /// <summary>
        /// The cap is applied to the list before filtering. Navigation links are always built,
        /// while action rules need a target with a non-empty ExpertAction, so fewer than five
        /// action links can appear. The index passed on is the rule's position, including any
        /// skipped rules.
        /// </summary>
        private void BuildRecomendationLinkLable(List<SuggestedDrillDownEventArgs> rulesByPriority, Panel panelWhereBuild, bool isNavigation = false)
        {
            int ruleCount = rulesByPriority.Count <= maxDisplayedRules ? rulesByPriority.Count : maxDisplayedRules;

            for (int i = 0; i < ruleCount; i++)
            {
                if (isNavigation || (rulesByPriority[i].To != null && !string.IsNullOrEmpty(rulesByPriority[i].To.ExpertAction))) //if not navigation rule display only with scripts
                {
                    var lable = BuildRecommendationControl(rulesByPriority[i], i, ruleCount > 1);
                    panelWhereBuild.Controls.Add(lable);
                }
            }
        }

        /// <summary>
        /// Places each link 29 pixels below the previous one by index, so index 2 lands at y = 58.
        /// Its click event is routed through VirtualExpertLinkClicked.
        /// </summary>
        private StressSettings.ucVirtualExpertLink BuildRecommendationControl(SuggestedDrillDownEventArgs nevigationArgs, int index, bool shouldDisplayIndex)
        {
            var controlLable = new StressSettings.ucVirtualExpertLink(nevigationArgs, index)
            {
                AutoSize = true,
            };

            controlLable.DrillDownWithContextual += this.VirtualExpertLinkClicked;
            controlLable.Location = new Point(0, index * 29);

            return controlLable;
        }

        /// <summary>
        /// Re-raises the link's event with this control as the sender, so subscribers see the
        /// drop-down and not the inner link.
        /// </summary>
        private void VirtualExpertLinkClicked(object sender, VirtualExpertLink e)
        {
            if (DrillDownWithContextual != null)
            {
                DrillDownWithContextual(this, e);
            }
        }

        /// <summary>
        /// Stable partition: rules whose target table matches m_record.EntityName come first, and
        /// the rest follow, each keeping its original order. For example, [A other, B current, C
        /// other] becomes [B, A, C]. A null list gives an empty list. m_record and every rule.To
        /// must be non-null.
        /// </summary>
        private List<SuggestedDrillDownEventArgs> ReorderRecommendationsByChangingToTablePriority(List<SuggestedDrillDownEventArgs> rules)
        {
            // order
            var result = new List<SuggestedDrillDownEventArgs>();
            if (rules != null)
            {
                var otherRules = new List<SuggestedDrillDownEventArgs>();
                foreach (var rule in rules)
                {
                    if ((m_record.EntityName.CompareTo(rule.To.TableName) == 0)) // compre to current table
                    {
                        result.Add(rule);
                    }
                    else
                    {
                        otherRules.Add(rule);
                    }
                }
                result.AddRange(otherRules);
            }
            return result;
        }

        /// <summary>
        /// Binds the grid to m_buildinglist, then loads the real threshold info when stressed or
        /// the simulated info otherwise. Without either, the grid, the problem splitter and the
        /// threshold line are hidden. Otherwise the header becomes description = formatted value,
        /// and the grid gets either one synthetic row or one row per contributing counter.
        /// </summary>
        public void ShowContextualRecommendationsForm(PerfCounter counter, bool isStressed)
        {
            try
            {
                // The list is a BindingList, so rows added after this assignment still reach the
                // grid through its change notifications.
                dgCounters.DataSource = m_buildinglist;
                StressedCounterInfo counterInfo = null;

                if (isStressed)
                {
                    counterInfo = counter.GetCounterThresholdInfo();
                }
                else
                {
                    counterInfo = counter.GetSimulatedCounterThresholdInfo(m_record);
                }

                if (counterInfo == null)
                {
                    pnStressGrid.Visible = false;
                    labelSplitProblem.Visible = false;
                    lblThresholdCrossed.Visible = false;
                    return;
                }
                // The display string comes from the schema's formatter registered under the
                // counter's paint-style formatter name.
                string formattedCrossedValue = CalnoRix.ZalriVio.Schema.ConsoleSchemaFactory.CountersFormatterDictionary[counter.paintStyle.FormatterName].ToDisplayString(counter);

                lblCounterName.Text = counterInfo.CounterDescription + " = " + formattedCrossedValue;

                //build strees grid
                if (counterInfo.CountersForThreshhold == null || counterInfo.CountersForThreshhold.Count == 0) //if empty, build one record from counter
                {
                    CounterInfoToDisplay infoLine = MapToCounterInfoToDisplay(counterInfo);
                    if (isStressed)
                    {
                        StringBuilder crossedLine = new StringBuilder(infoLine.Severity);
                        crossedLine.Append(" since ");
                        crossedLine.Append(infoLine.CrossTimestamp.ToString());

                        if (!infoLine.Value.IsNullOrEmpty())
                        {
                            crossedLine.Append(" Threshold Crossed: ");
                            crossedLine.Append(infoLine.Value);
                        }

                        lblThresholdCrossed.Text = crossedLine.ToString();
                    }
                    else
                        lblThresholdCrossed.Visible = false;

                    pnStressGrid.Visible = false;
                    lableSplitStress.Visible = false;
                    m_buildinglist.Add(infoLine);
                }
                else
                {
                    foreach (var line in counterInfo.CountersForThreshhold)
                    {
                        if (line != null)
                        {
                            m_buildinglist.Add(MapToCounterInfoToDisplay(line));
                        }
                    }

                    lblTotalWeight.Text = string.Format("Total Load: {0}", counterInfo.TotalWeight);
                    // Under the lockdown restriction, or for a configurable stress counter, the
                    // settings column is hidden so no row can open stress settings. The load
                    // column then fills the freed width.
                    if (ADMFactory.HasLockdownRestrictions("TabStressSettings") || counter._isCounfigurableStressCounter)
                    {
                        SettingColumn.Visible = false;
                        Value.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        if (counter._isCounfigurableStressCounter)
                        {
                            lblTotalWeight.Visible = false;
                        }
                    }
                    lblThresholdCrossed.Visible = false;
                }
            }
            catch (Exception ex)
            {
                m_log.Error("Error during init dropDown Counter info.", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Copies one threshold entry into a grid row; the load is converted to a string, and the
        /// severity level is converted to its display name.
        /// </summary>
        private CounterInfoToDisplay MapToCounterInfoToDisplay (StressedCounterInfo stressedCounterInfo)
        {
            CounterInfoToDisplay infoLine = new CounterInfoToDisplay()
            {
                 CounterName = stressedCounterInfo.CounterName,
                 CounterDescription = stressedCounterInfo.CounterDescription,
                 TableName = stressedCounterInfo.TableName,
                 LoadValue = stressedCounterInfo.LoadValue.ToString(),
                 CrossTimestamp = stressedCounterInfo.CrossTimestamp,
                 Value = stressedCounterInfo.FormatedCrossedValue,
                 SettingsFolderGUID = stressedCounterInfo.SettingsFolderGuid,                 
                 RecordFilter = stressedCounterInfo.RecordFilter,
                 Severity = GetSeverityName(stressedCounterInfo.SeverityType)
            };
            return infoLine;
        }

        /// <summary>
        /// Warning maps to "Yellow", Error maps to "Red", and every other level maps to an empty
        /// string. With an empty name the threshold line starts with " since".
        /// </summary>
        private string GetSeverityName(eSeverityLevel stressCounterInfoSeverityType)
        {
            switch (stressCounterInfoSeverityType)
            {
                case eSeverityLevel.Warning:
                    return WarningSeverityName;
                case eSeverityLevel.Error:
                    return CriticalSeverityName;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Sets all separators to the same constant, so the first AdjustSize has a known number of
        /// pairs to scale.
        /// </summary>
        private void InitializeComponentEx()
        {
            lableSplitAction.Text = splitStringLenght;
            labelSplitProblem.Text = splitStringLenght;
            lableSplitStress.Text = splitStringLenght;
        }

        /// <summary>
        /// Header cells give negative indices and are ignored, as are all clicks before an engine
        /// is set. Only the settings column acts, sending its bound row to
        /// SwitchToSupportedRecordSettings. Any exception in this path is caught and dropped.
        /// </summary>
        private void dgCounters_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || m_engine == null)
            {
                return;
            }
            try
            {
                if (dgCounters.Columns[e.ColumnIndex] == SettingColumn)
                {
                    var counterInfo = dgCounters.Rows[e.RowIndex].DataBoundItem as CounterInfoToDisplay;
                    if (m_engine.FolderTree.FindRecordByGuid(counterInfo.SettingsFolderGUID) == null)
                    {
                        var rootFolder = m_engine.FolderTree.RootFolder;
                    }
                    SwitchToSupportedRecordSettings(counterInfo);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises SwitchToStressSettings only when there are subscribers and a row was resolved.
        /// </summary>
        private void SwitchToSupportedRecordSettings(CounterInfoToDisplay counterInfo)
        {
            if (SwitchToStressSettings != null)
            {
                if (counterInfo != null)
                {
                    SwitchToStressSettings(this, new SwitchToStressSettingsEventArgs()
                    {
                        CounterInfo = counterInfo
                    });
                }
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowStressSettingsForm();
        }

        private void lblShowStressSettings_Click(object sender, EventArgs e)
        {
            ShowStressSettingsForm();
        }

        /// <summary>
        /// Opens the settings for the first grid row; an empty or null list does nothing.
        /// </summary>
        private void ShowStressSettingsForm()
        {
            if (m_buildinglist == null || m_buildinglist.Count == 0)
            {
                return;
            }
            CounterInfoToDisplay counterInfo = m_buildinglist[0];

            SwitchToSupportedRecordSettings(counterInfo);
        }

        private void CounterDropDownInfo_Enter(object sender, EventArgs e)
        {
            m_mouseOn = true;
        }

        private void CounterDropDownInfo_Leave(object sender, EventArgs e)
        {
            m_mouseOn = false;
        }

        /// <summary>
        /// components owns the ambient style manager, which was created with it; the base class
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// An action counts as available only if its SBAId is a key in the engine's SBA collection.
        /// m_engine must already be set.
        /// </summary>
        private bool IsActionAvailable (SuggestedDrillDownEventArgs rule) => m_engine.ZalriVioStore.SBACollection.ContainsKey(rule.To.SBAId);

        #region private UI Methods
        /// <summary>
        /// The top-down flow panel's add order fixes the section order: header, table, problem
        /// description, problem splitter, stress grid, stress splitter, Virtual Expert title,
        /// action list, action splitter, navigation list, threshold line. Its maximum width of 310
        /// caps growth until AdjustSize raises the minimums.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgCounters = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.CounterNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SettingColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.lblTotalWeight = new DevComponents.DotNetBar.LabelX();
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            this.lblCounterName = new DevComponents.DotNetBar.LabelX();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.styleManagerAmbient = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.linkPanelNavigation = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.ucProblemDescription1 = new paConsole.UI.StressSettings.ucProblemDescription();
            this.labelSplitProblem = new System.Windows.Forms.Label();
            this.pnStressGrid = new System.Windows.Forms.Panel();
            this.lableSplitStress = new System.Windows.Forms.Label();
            this.pnVirtualExpert = new System.Windows.Forms.TableLayoutPanel();
            this.labelVE2 = new System.Windows.Forms.Label();
            this.picVirtualExpert = new System.Windows.Forms.PictureBox();
            this.labelVE1 = new System.Windows.Forms.Label();
            this.expertActionListPanel = new System.Windows.Forms.TableLayoutPanel();
            this.linkPanelAction = new System.Windows.Forms.Panel();
            this.lableSplitAction = new System.Windows.Forms.Label();
            this.counterDrillDownListPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblThresholdCrossed = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelScriptAction = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgCounters)).BeginInit();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnStressGrid.SuspendLayout();
            this.pnVirtualExpert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picVirtualExpert)).BeginInit();
            this.expertActionListPanel.SuspendLayout();
            this.counterDrillDownListPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgCounters
            // 
            this.dgCounters.AllowUserToAddRows = false;
            this.dgCounters.AllowUserToDeleteRows = false;
            this.dgCounters.AllowUserToOrderColumns = true;
            this.dgCounters.AllowUserToResizeRows = false;
            this.dgCounters.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgCounters.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgCounters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CounterNameColumn,
            this.Value,
            this.SettingColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgCounters.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgCounters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgCounters.EnableHeadersVisualStyles = false;
            this.dgCounters.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.dgCounters.Location = new System.Drawing.Point(0, 0);
            this.dgCounters.Name = "dgCounters";
            this.dgCounters.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgCounters.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgCounters.RowHeadersVisible = false;
            this.dgCounters.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgCounters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgCounters.Size = new System.Drawing.Size(292, 93);
            this.dgCounters.TabIndex = 10;
            this.dgCounters.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCounters_CellClick);
            // 
            // CounterNameColumn
            // 
            this.CounterNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.CounterNameColumn.DataPropertyName = "CounterDescription";
            this.CounterNameColumn.HeaderText = "Counter Name";
            this.CounterNameColumn.Name = "CounterName";
            this.CounterNameColumn.ReadOnly = true;
            // 
            // Value
            // 
            this.Value.DataPropertyName = "LoadValue";
            this.Value.HeaderText = "Load";
            this.Value.Name = "SeverityLevel";
            this.Value.ReadOnly = true;
            this.Value.Width = 50;
            // 
            // SettingColumn
            // 
            this.SettingColumn.DataPropertyName = "Settings";
            this.SettingColumn.HeaderText = "Settings";
            this.SettingColumn.Name = "Settings";
            this.SettingColumn.ReadOnly = true;
            this.SettingColumn.Width = 50;
            // 
            // lblTotalWeight
            // 
            this.lblTotalWeight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            // 
            // 
            // 
            this.lblTotalWeight.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTotalWeight.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblTotalWeight.ForeColor = System.Drawing.Color.Black;
            this.lblTotalWeight.Location = new System.Drawing.Point(0, 93);
            this.lblTotalWeight.Name = "lblTotalWeight";
            this.lblTotalWeight.PaddingLeft = 11;
            this.lblTotalWeight.Size = new System.Drawing.Size(292, 23);
            this.lblTotalWeight.TabIndex = 11;
            this.lblTotalWeight.Text = "lblTotalWeight";
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.AutoSize = true;
            this.tabControlPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.tabControlPanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel1.Location = new System.Drawing.Point(0, 26);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel1.Size = new System.Drawing.Size(275, 69);
            this.tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(179)))), ((int)(((byte)(231)))));
            this.tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(97)))), ((int)(((byte)(156)))));
            this.tabControlPanel1.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabIndex = 1;
            // 
            // lblCounterName
            // 
            this.lblCounterName.AutoSize = true;
            this.lblCounterName.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblCounterName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCounterName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.lblCounterName, DevComponents.DotNetBar.eAmbientSettings.None);
            this.lblCounterName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCounterName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(186)))), ((int)(((byte)(208)))));
            this.lblCounterName.Location = new System.Drawing.Point(15, 3);
            this.lblCounterName.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            this.lblCounterName.Name = "lblCounterName";
            this.lblCounterName.PaddingTop = 2;
            this.lblCounterName.Size = new System.Drawing.Size(153, 19);
            this.lblCounterName.TabIndex = 12;
            this.lblCounterName.Text = "vCPU/pCPU Ratio = 8.63";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(72)))), ((int)(((byte)(91)))));
            this.flowLayoutPanel2.Controls.Add(this.lblCounterName);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.styleManagerAmbient.SetEnableAmbientSettings(this.flowLayoutPanel2, DevComponents.DotNetBar.eAmbientSettings.None);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(316, 25);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // linkPanelNavigation
            // 
            this.linkPanelNavigation.AutoSize = true;
            this.linkPanelNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkPanelNavigation.Location = new System.Drawing.Point(0, 18);
            this.linkPanelNavigation.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.linkPanelNavigation.Name = "linkPanelNavigation";
            this.linkPanelNavigation.Size = new System.Drawing.Size(301, 1);
            this.linkPanelNavigation.TabIndex = 23;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel2);
            this.flowLayoutPanel1.Controls.Add(this.ucProblemDescription1);
            this.flowLayoutPanel1.Controls.Add(this.labelSplitProblem);
            this.flowLayoutPanel1.Controls.Add(this.pnStressGrid);
            this.flowLayoutPanel1.Controls.Add(this.lableSplitStress);
            this.flowLayoutPanel1.Controls.Add(this.pnVirtualExpert);
            this.flowLayoutPanel1.Controls.Add(this.expertActionListPanel);
            this.flowLayoutPanel1.Controls.Add(this.lableSplitAction);
            this.flowLayoutPanel1.Controls.Add(this.counterDrillDownListPanel);
            this.flowLayoutPanel1.Controls.Add(this.lblThresholdCrossed);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 0);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(310, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(310, 408);
            this.flowLayoutPanel1.TabIndex = 26;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 34);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(316, 0);
            this.tableLayoutPanel2.TabIndex = 27;
            // 
            // ucProblemDescription1
            // 
            this.ucProblemDescription1.AutoSize = true;
            this.ucProblemDescription1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucProblemDescription1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(243)))));
            this.ucProblemDescription1.Location = new System.Drawing.Point(12, 40);
            this.ucProblemDescription1.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
            this.ucProblemDescription1.Name = "ucProblemDescription1";
            this.ucProblemDescription1.Padding = new System.Windows.Forms.Padding(0, 0, 15, 0);
            this.ucProblemDescription1.Size = new System.Drawing.Size(307, 63);
            this.ucProblemDescription1.TabIndex = 28;
            // 
            // labelSplitProblem
            // 
            this.labelSplitProblem.AutoSize = true;
            this.labelSplitProblem.Location = new System.Drawing.Point(3, 106);
            this.labelSplitProblem.Name = "labelSplitProblem";
            this.labelSplitProblem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.labelSplitProblem.Size = new System.Drawing.Size(304, 23);
            this.labelSplitProblem.TabIndex = 29;
            this.labelSplitProblem.Text = "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -";
            // 
            // pnStressGrid
            // 
            this.pnStressGrid.Controls.Add(this.dgCounters);
            this.pnStressGrid.Controls.Add(this.lblTotalWeight);
            this.pnStressGrid.Location = new System.Drawing.Point(15, 132);
            this.pnStressGrid.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            this.pnStressGrid.Name = "pnStressGrid";
            this.pnStressGrid.Size = new System.Drawing.Size(292, 116);
            this.pnStressGrid.TabIndex = 18;
            // 
            // lableSplitStress
            // 
            this.lableSplitStress.AutoSize = true;
            this.lableSplitStress.Location = new System.Drawing.Point(3, 251);
            this.lableSplitStress.Name = "lableSplitStress";
            this.lableSplitStress.Size = new System.Drawing.Size(304, 13);
            this.lableSplitStress.TabIndex = 31;
            this.lableSplitStress.Text = "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -";
            // 
            // pnVirtualExpert
            // 
            this.pnVirtualExpert.AutoSize = true;
            this.pnVirtualExpert.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnVirtualExpert.ColumnCount = 2;
            this.pnVirtualExpert.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnVirtualExpert.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnVirtualExpert.Controls.Add(this.labelVE2, 1, 1);
            this.pnVirtualExpert.Controls.Add(this.picVirtualExpert, 0, 0);
            this.pnVirtualExpert.Controls.Add(this.labelVE1, 1, 0);
            this.pnVirtualExpert.Location = new System.Drawing.Point(15, 267);
            this.pnVirtualExpert.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            this.pnVirtualExpert.Name = "pnVirtualExpert";
            this.pnVirtualExpert.RowCount = 2;
            this.pnVirtualExpert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 41.46341F));
            this.pnVirtualExpert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 58.53659F));
            this.pnVirtualExpert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnVirtualExpert.Size = new System.Drawing.Size(284, 39);
            this.pnVirtualExpert.TabIndex = 28;
            // 
            // labelVE2
            // 
            this.labelVE2.AutoSize = true;
            this.labelVE2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVE2.Location = new System.Drawing.Point(32, 16);
            this.labelVE2.Name = "labelVE2";
            this.labelVE2.Size = new System.Drawing.Size(149, 15);
            this.labelVE2.TabIndex = 2;
            this.labelVE2.Text = "troubleshooting steps:";
            // 
            // picVirtualExpert
            // 
            this.picVirtualExpert.Image = global::paConsole.UI.Properties.Resources.VirtualExpert;
            this.picVirtualExpert.Location = new System.Drawing.Point(3, 3);
            this.picVirtualExpert.Name = "picVirtualExpert";
            this.pnVirtualExpert.SetRowSpan(this.picVirtualExpert, 2);
            this.picVirtualExpert.Size = new System.Drawing.Size(23, 30);
            this.picVirtualExpert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picVirtualExpert.TabIndex = 0;
            this.picVirtualExpert.TabStop = false;
            // 
            // labelVE1
            // 
            this.labelVE1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVE1.Location = new System.Drawing.Point(32, 0);
            this.labelVE1.Name = "labelVE1";
            this.labelVE1.Size = new System.Drawing.Size(249, 16);
            this.labelVE1.TabIndex = 1;
            this.labelVE1.Text = "Virtual Expert suggests the following";
            // 
            // expertActionListPanel
            // 
            this.expertActionListPanel.AutoSize = true;
            this.expertActionListPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.expertActionListPanel.ColumnCount = 1;
            this.expertActionListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.expertActionListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.expertActionListPanel.Controls.Add(this.labelScriptAction, 0, 0);
            this.expertActionListPanel.Controls.Add(this.linkPanelAction, 0, 1);
            this.expertActionListPanel.Location = new System.Drawing.Point(15, 315);
            this.expertActionListPanel.Margin = new System.Windows.Forms.Padding(15, 6, 3, 0);
            this.expertActionListPanel.Name = "expertActionListPanel";
            this.expertActionListPanel.RowCount = 2;
            this.expertActionListPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.expertActionListPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.expertActionListPanel.Size = new System.Drawing.Size(106, 18);
            this.expertActionListPanel.TabIndex = 27;
            // 
            // labelScriptAction
            // 
            this.labelScriptAction.AutoSize = true;
            this.labelScriptAction.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelScriptAction.ForeColor = System.Drawing.Color.Black;
            this.labelScriptAction.Location = new System.Drawing.Point(0, 0);
            this.labelScriptAction.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelScriptAction.Name = "labelScriptAction";
            this.labelScriptAction.Size = new System.Drawing.Size(103, 15);
            this.labelScriptAction.TabIndex = 24;
            this.labelScriptAction.Text = "Run Script Action:";
            // 
            // linkPanelAction
            // 
            this.linkPanelAction.AutoSize = true;
            this.linkPanelAction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkPanelAction.Location = new System.Drawing.Point(0, 18);
            this.linkPanelAction.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.linkPanelAction.Name = "linkPanelAction";
            this.linkPanelAction.Size = new System.Drawing.Size(103, 1);
            this.linkPanelAction.TabIndex = 23;
            // 
            // lableSplitAction
            // 
            this.lableSplitAction.Dock = System.Windows.Forms.DockStyle.Top;
            this.lableSplitAction.Location = new System.Drawing.Point(3, 333);
            this.lableSplitAction.Name = "lableSplitAction";
            this.lableSplitAction.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.lableSplitAction.Size = new System.Drawing.Size(316, 19);
            this.lableSplitAction.TabIndex = 30;
            this.lableSplitAction.Text = "- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -";
            // 
            // counterDrillDownListPanel
            // 
            this.counterDrillDownListPanel.AutoSize = true;
            this.counterDrillDownListPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.counterDrillDownListPanel.ColumnCount = 1;
            this.counterDrillDownListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.counterDrillDownListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.counterDrillDownListPanel.Controls.Add(this.label1, 0, 0);
            this.counterDrillDownListPanel.Controls.Add(this.linkPanelNavigation, 0, 1);
            this.counterDrillDownListPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.counterDrillDownListPanel.Location = new System.Drawing.Point(15, 352);
            this.counterDrillDownListPanel.Margin = new System.Windows.Forms.Padding(15, 0, 3, 10);
            this.counterDrillDownListPanel.Name = "counterDrillDownListPanel";
            this.counterDrillDownListPanel.RowCount = 2;
            this.counterDrillDownListPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.counterDrillDownListPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.counterDrillDownListPanel.Size = new System.Drawing.Size(304, 21);
            this.counterDrillDownListPanel.TabIndex = 24;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 15);
            this.label1.TabIndex = 24;
            this.label1.Text = "Navigating to:";
            // 
            // lblThresholdCrossed
            // 
            this.lblThresholdCrossed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblThresholdCrossed.AutoSize = true;
            this.lblThresholdCrossed.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblThresholdCrossed.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblThresholdCrossed.Location = new System.Drawing.Point(3, 383);
            this.lblThresholdCrossed.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.lblThresholdCrossed.Name = "lblThresholdCrossed";
            this.lblThresholdCrossed.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.lblThresholdCrossed.Size = new System.Drawing.Size(316, 22);
            this.lblThresholdCrossed.TabIndex = 32;
            this.lblThresholdCrossed.Text = "label4";
            this.lblThresholdCrossed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "CounterDescription";
            this.dataGridViewTextBoxColumn1.HeaderText = "Counter Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Severity";
            this.dataGridViewTextBoxColumn2.HeaderText = "Severity Level";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 50;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewImageColumn1.DataPropertyName = "Settings";
            this.dataGridViewImageColumn1.HeaderText = "Settings";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "CrossTimestamp";
            this.dataGridViewTextBoxColumn3.HeaderText = "Since";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 120;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Value";
            this.dataGridViewTextBoxColumn4.HeaderText = "Threshold Crossed";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Width = 120;
            // 
            // CounterDropDownInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.flowLayoutPanel1);
            this.styleManagerAmbient.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Name = "CounterDropDownInfo";
            this.Size = new System.Drawing.Size(316, 411);
            this.Enter += new System.EventHandler(this.CounterDropDownInfo_Enter);
            ((System.ComponentModel.ISupportInitialize)(this.dgCounters)).EndInit();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnStressGrid.ResumeLayout(false);
            this.pnVirtualExpert.ResumeLayout(false);
            this.pnVirtualExpert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picVirtualExpert)).EndInit();
            this.expertActionListPanel.ResumeLayout(false);
            this.expertActionListPanel.PerformLayout();
            this.counterDrillDownListPanel.ResumeLayout(false);
            this.counterDrillDownListPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
