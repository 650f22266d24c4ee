using CalnoRix.DrateVio.Lib.Enums;
using CalnoRix.DrateVio.Lib.Evaluation;
using CalnoRix.DrateVio.Lib.PropertyModel;
using CalnoRix.DrateVio.Lib.Rules;
using CalnoRix.DrateVio.Lib.Templates;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    public class ServiceNameCheck : TemplateBase
    {
        public string ServiceName { get; set; }
    }

    // Mono gives a class with no Guid attribute the empty GUID, under which the repository keys its templates.
    [System.Runtime.InteropServices.Guid("5b0c6a4e-2f1d-4c8e-9a37-6d2e8f1b4c90")]
    public class RegistryValueCheck : TemplateBase
    {
        public RegistryValue Value { get; set; }
    }

    public class RuleEvaluationTests
    {
        private static GarvidexRule Rule(int priority, Severity severity, params RuleExpressionBase[] expressions)
        {
            var collection = new RuleExpressionsCollection();
            collection.RuleExpressions.AddRange(expressions);
            return new GarvidexRule { Priority = priority, Severity = severity, RuleExpressions = collection };
        }

        private static RuleExpression Name(string op, string value, string logic = null)
        {
            return new RuleExpression { Prop = "ServiceName", Operator = op, Value = value, logic = logic };
        }

        [Fact]
        public void TheLastRuleThatHoldsInPriorityOrderSetsTheScore()
        {
            var check = new ServiceNameCheck { ServiceName = "WinRM" };
            check.RulesCollection.Add(Rule(2, Severity.High, Name("EndsWith", "RM")));
            check.RulesCollection.Add(Rule(1, Severity.Low, Name("StartsWith", "Win")));
            check.RulesCollection.Add(Rule(3, Severity.Critical, Name("Contains", "SQL")));

            Assert.Equal((int)Severity.High, new ExpressionEvaluator().EvaluateScore(check).Score);
        }

        [Fact]
        public void AnAndGroupHoldsOnlyWhenAllItsConditionsHold()
        {
            var check = new ServiceNameCheck { ServiceName = "WinRM" };
            var group = new RuleExpressionGroup { logic = "and" };
            group.Conditions.Add(Name("StartsWith", "Win", "and"));
            group.Conditions.Add(Name("Contains", "SQL", "and"));
            check.RulesCollection.Add(Rule(1, Severity.Low, Name("StartsWith", "W")));
            check.RulesCollection.Add(Rule(2, Severity.Critical, group));

            Assert.Equal((int)Severity.Low, new ExpressionEvaluator().EvaluateScore(check).Score);
        }

        [Fact]
        public void ARegistryValueRuleComparesByTheValueType()
        {
            var check = new RegistryValueCheck { Value = new RegistryValue("10") { ValueType = eRegistryValueType.DWORD } };
            check.RulesCollection.Add(Rule(1, Severity.High, new RuleExpression { Prop = "Value", Operator = "GreaterThan", Value = "9" }));

            Assert.Equal((int)Severity.High, new ExpressionEvaluator().EvaluateScore(check).Score);
        }

        [Fact]
        public void AnEmptyCheckRuleHoldsForAnEmptyValue()
        {
            var check = new ServiceNameCheck { ServiceName = "" };
            check.RulesCollection.Add(Rule(1, Severity.High, Name("IsEmpty", "")));

            Assert.Equal((int)Severity.High, new ExpressionEvaluator().EvaluateScore(check).Score);
        }

        [Fact]
        public void ATextRuleOnAnUnsetValueDoesNotHold()
        {
            var check = new ServiceNameCheck { ServiceName = null };
            check.RulesCollection.Add(Rule(1, Severity.High, Name("IsEmpty", "")));
            check.RulesCollection.Add(Rule(2, Severity.Critical, Name("Contains", "SQL")));

            Assert.Equal((int)Severity.High, new ExpressionEvaluator().EvaluateScore(check).Score);
        }
    }
}
