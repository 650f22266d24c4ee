using System.Collections.Generic;

namespace CalnoRix.DrateVio.Lib.Rules
{
    /// <summary>
    /// Conditions joined by the group's own logic, evaluated as one condition.
    /// </summary>
    public class RuleExpressionGroup : RuleExpressionBase
    {
        public RuleExpressionGroup()
        {
            Conditions = new List<RuleExpressionBase>();
        }

        public List<RuleExpressionBase> Conditions { get; set; }
    }
}
