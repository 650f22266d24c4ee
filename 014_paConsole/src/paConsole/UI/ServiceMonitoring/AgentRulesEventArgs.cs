/*
 * Carries the data for a rules grid event: either a rule with an optional row index, or only a
 * deleted-row index. Which constructor is used decides which properties are filled.
 */
using System;
using CalnoRix.ZalriVio.AgentConfiguration;

namespace paConsole.UI.ServiceMonitoring
{
    public class AgentRulesEventArgs : EventArgs
    {
        private AgentConfigurationRule _rule;
        private int _deletedRuleIndex;
        private int _rowIndex;

        /// <summary>
        /// RowIndex stays 0 with this constructor, so use the two-argument form when the row
        /// matters.
        /// </summary>
        public AgentRulesEventArgs(AgentConfigurationRule rule)
        {
            Rule = rule;
        }

        public AgentRulesEventArgs(AgentConfigurationRule rule, int rowIndex)
        {
            Rule = rule;
            RowIndex = rowIndex;
        }

        /// <summary>
        /// Rule stays null for deletions; only DeletedRuleIndex is set.
        /// </summary>
        public AgentRulesEventArgs(int removedIndex)
        {
            this.DeletedRuleIndex = removedIndex;
        }

        public AgentConfigurationRule Rule
        {
            get
            {
                return _rule;
            }
            set
            {
                _rule = value;
            }
        }

        public int DeletedRuleIndex
        {
            get
            {
                return _deletedRuleIndex;
            }
            set
            {
                _deletedRuleIndex = value;
            }
        }

        public int RowIndex
        {
            get
            {
                return _rowIndex;
            }
            set
            {
                _rowIndex = value;
            }
        }

    }

}
