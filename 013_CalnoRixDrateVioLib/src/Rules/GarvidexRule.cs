using CalnoRix.DrateVio.Lib.Enums;

namespace CalnoRix.DrateVio.Lib.Rules
{
    /// <summary>
    /// One evaluation rule of a check: when its expressions hold, the check scores the rule's
    /// severity. Rules run in priority order and the last one that holds sets the score.
    /// </summary>
    public class GarvidexRule
    {
        public string Id { get; set; }

        public int Priority { get; set; }

        public Severity Severity { get; set; }

        public RuleExpressionsCollection RuleExpressions { get; set; }
    }
}
