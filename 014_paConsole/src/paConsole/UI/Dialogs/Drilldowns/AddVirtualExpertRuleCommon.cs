/*
 * Holds the shared state and combo-box helpers for the drill-down rule editing controls: the rule
 * being edited (Current), the list of existing rules, the rule built from the user's choices
 * (NewRule), the available views, and a validity source the hosting dialog can read. Subclasses
 * fill AllViews with CreateViews, select combo items with the SetSelected helpers, and check for
 * duplicates with ContainsDrillDownRule. Current and CurrentRules must be set before
 * ContainsDrillDownRule can find anything; MakeSureNotNull lets a caller fall back to Current when
 * no new rule was built.
 */
using System.Collections.Generic;
using System.Dataflow;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Schema;

namespace paConsole.UI.Dialogs.Drilldowns
{
    public class AddVirtualExpertRuleCommon : UserControl
    {
        protected const string SELECT_COLUMN = "<Select a column>";
        protected const string SELECT_VIEW = "<Select a view>";
        /// <summary>
        /// Rule assembled from the current selections; it stays null until a subclass builds one.
        /// </summary>
        private DrillDownRules m_newRule;
        /// <summary>
        /// Rule being edited, or null when a new rule is being added.
        /// </summary>
        private DrillDownRules m_current;
        private List<DrillDownRules> m_currentRules;
        private Dictionary<string, CuViews> m_allViews;

        private Source<Fallible> m_dataValidity;
        private ViewDataProvider sDataProvider;

        public AddVirtualExpertRuleCommon()
        {
        }

        public DrillDownRules NewRule { get { return m_newRule; } set { m_newRule = value; } }
        protected DrillDownRules Current { get { return m_current; } set { m_current = value; } }
        protected List<DrillDownRules> CurrentRules { get { return m_currentRules; } set { m_currentRules = value; } }
        protected Dictionary<string, CuViews> AllViews
        {
            get
            {
                return m_allViews;
            }
            set
            {
                m_allViews = value;
            }
        }
        public Source<Fallible> DataValidity
        {
            get
            {
                return m_dataValidity;
            }
            set
            {
                m_dataValidity = value;
            }
        }
        protected ViewDataProvider DataProvider
        {
            get { return sDataProvider; }
            set { sDataProvider = value; }
        }
        /// <summary>
        /// Matches items on TableName, not on display text; if several items match, the last one
        /// wins, and nothing changes when none match.
        /// </summary>
        protected void SetSelectedViewValue(ComboBox combo, string selected)
        {
            CuViews selectedView = null;
            foreach (CuViews view in combo.Items)
            {
                if (view.TableName == selected)
                {
                    selectedView = view;
                }
            }

            if (selectedView != null)
            {
                SetSelectedIndex(combo, combo.Items.IndexOf(selectedView));
            }
        }

        /// <summary>
        /// Out-of-range indexes, including the -1 that IndexOf returns for a missing item, are
        /// ignored, so the current selection stays.
        /// </summary>
        protected void SetSelectedIndex(ComboBox combo, int index)
        {
            if (index > -1 && index < combo.Items.Count)
            {
               combo.SelectedIndex = index;
            }
        }

        /// <summary>
        /// "&lt;Not Found&gt;" selects index 0, the placeholder entry; any other value not in the
        /// list yields -1, which SetSelectedIndex ignores.
        /// </summary>
        protected void SetSelectedValue(ComboBox combo, string selected)
        {
            int index = 0;
            if (selected.CompareTo("<Not Found>") == 0)
            {
                index = 0;
            }
            else
            {
                index = combo.Items.IndexOf(selected);
            }

            SetSelectedIndex(combo, index);
        }

        /// <summary>
        /// Compares rule with each stored rule using ==, skipping Current so that a rule being
        /// edited does not count as its own duplicate; a null rule or list gives false.
        /// </summary>
        protected bool ContainsDrillDownRule(DrillDownRules rule)
        {
            if (rule == null || CurrentRules == null)
            {
                return false;
            }

            foreach (DrillDownRules originalRule in CurrentRules)
            {
                if (originalRule != Current)
                {
                    if (rule == originalRule)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each dictionary key becomes both the lookup key and DisplayName, and its value becomes
        /// TableName; views on the ignored list for this edition are left out.
        /// </summary>
        protected void CreateViews()
        {
            AllViews = new Dictionary<string, CuViews>();
            Dictionary<string, string> dbviews = ZalriVioSchema.GetViews();

            List<string> ignoredViews = ConsoleEdition.GetListOfIgnoredViewsForCudMode();

            foreach (KeyValuePair<string, string> pair in dbviews)
            {
                if (ignoredViews.Contains(pair.Key))
                {
                    continue;
                }

                string uiName = ZalriVioSchema.TableNameToTableDisplayName(pair.Key);
                AllViews.Add(pair.Key, new CuViews() { DisplayName = pair.Key, UIDisplayName = uiName, TableName = pair.Value});
            }
        }

        /// <summary>
        /// If no rule was built, the edited rule is used as the result.
        /// </summary>
        public void MakeSureNotNull()
        {
            if (NewRule == null)
            {
                NewRule = Current;
            }
        }
    }

}
