/*
 * Scores a template by testing its rules against its current property values. EvaluateScore orders
 * the rules by priority and, for each rule that matches, writes that rule's Severity as the score,
 * so the last match wins. A rule's expression list is folded left to right by each item's and/or
 * logic. Groups recurse through EvaluateExpressionbase. A leaf converts its literal to the
 * property's type and asks the property model to run the named operator.
 */
using System;
using System.Collections.Generic;
using CalnoRix.DrateVio.Lib.Templates;
using CalnoRix.DrateVio.Lib.Rules;
using System.Reflection;
using System.ComponentModel;

namespace CalnoRix.DrateVio.Lib.Evaluation
{
    public class ExpressionEvaluator
    {
        ITemplateRepository _templateRepository = null;

        public ExpressionEvaluator()
        {
            _templateRepository = TemplateRepository.Repository;
        }

        public EvaluationResultItem EvaluateScore(TemplateBase template)
        {
            EvaluationResultItem result = new EvaluationResultItem();

            GarvidexRulesCollection rules = template.RulesCollection;

            TemplateDescriptor templateDesc = _templateRepository.GetTemplateDescriptorFromType(template.GetType());
            // The rules are keyed by Priority, so when several rules share a priority only the
            // last one enumerated is kept.
            var sorted = SortRules(rules);
            foreach (var rule in sorted)
            {
                var garvidexRule = rule.Value;
                if (EvaluateGARVIDEXRule(templateDesc, garvidexRule, template))
                {
                    // Example: rules with priorities 1 and 5 both match, with severities 2 and 4;
                    // the score ends as 4.
                    result.Score = Convert.ToInt32(garvidexRule.Severity);
                }
            }

            result.Time = DateTime.UtcNow;

            return result;
        }

        private bool EvaluateGARVIDEXRule(TemplateDescriptor templateDesc, GarvidexRule rule, TemplateBase template)
        {
            var templateId = templateDesc.Id.ToString();
            // A rule with no expression list counts as matching.
            if (rule.RuleExpressions == null || rule.RuleExpressions.RuleExpressions == null)
                return true;

            var conditions = rule.RuleExpressions.RuleExpressions;
            if (conditions.Count > 0)
            {
                // The accumulator starts false. A first item marked 'and' gives false, one marked
                // 'or' gives its own value, and any other logic replaces the accumulator. Example:
                // true, then 'or' false, then 'and' true yields true.
                bool evaluatedValue = false;
                foreach (var expression in conditions)
                {
                    var expressionValue = EvaluateExpressionbase(templateId, template, templateDesc, expression);
                    if (string.Compare(expression.logic, "and", true) == 0)
                    {
                        // Both sides are already computed, so every expression runs; there is no
                        // short-circuit.
                        evaluatedValue &= expressionValue;
                    }
                    else if (string.Compare(expression.logic, "or", true) == 0)
                    {
                        evaluatedValue |= expressionValue;
                    }
                    else
                    {
                        // Any other logic, including null, discards the result of the earlier
                        // items.
                        evaluatedValue = expressionValue;
                    }
                }
                return evaluatedValue;
            }

            return true;
        }

        private bool EvaluateExpressionbase(string templateId, TemplateBase template, TemplateDescriptor templateDesc, RuleExpressionBase expression)
        {
            #region RuleExpression
            if (expression is RuleExpression)
            {
                var ruleExp = expression as RuleExpression;
                if (EvaluateExpression(templateId, template, templateDesc, ruleExp))
                    return true;
            }
            #endregion RuleExpression
            #region RuleExpressionGroup
            if (expression is RuleExpressionGroup)
            {
                RuleExpressionGroup ruleExpGroup = expression as RuleExpressionGroup;
                var logic = ruleExpGroup.logic;
                // The seed is true for 'and' and false otherwise. An empty 'and' group is true, an
                // empty 'or' group is false, and a group with any other logic evaluates its
                // members but yields false.
                bool evaluatedValue = string.Compare(logic, "and", true) == 0;
                foreach (var cond in ruleExpGroup.Conditions)
                {
                    var expressionValue = EvaluateExpressionbase(templateId, template, templateDesc, cond);
                    if (string.Compare(logic, "and", true) == 0)
                    {
                        evaluatedValue &= expressionValue;
                    }
                    else if (string.Compare(logic, "or", true) == 0)
                    {
                        evaluatedValue |= expressionValue;
                    }
                }
                return evaluatedValue;
            }
            #endregion RuleExpressionGroup

            // A false leaf and any other expression subtype end here as false.
            return false;
        }

        private bool EvaluateExpression(string templateId, TemplateBase template, TemplateDescriptor templateDesc, RuleExpression expression)
        {
            var propDesc = _templateRepository.GetTemplatePropertyDescriptor(templateId, expression.Prop);
            object valueToCompare = null;
            // The rule holds the value as text. The property type's TypeConverter turns it into
            // the type the operator compares with.
            valueToCompare = TypeDescriptor.GetConverter(propDesc.PropertyInfo.PropertyType).ConvertFrom(expression.Value);

            // The current value goes first and the converted literal second. RunOperator drops the
            // second for operators that take one parameter.
            return propDesc.Model.RunOperator(expression.Operator, new object[] { propDesc.GetValue(template), valueToCompare });
        }

        private SortedDictionary<int, GarvidexRule> SortRules(GarvidexRulesCollection rules)
        {
            var retVal = new SortedDictionary<int, GarvidexRule>();
            foreach (var r in rules)
            {
                retVal[r.Priority] = r;
            }
            
            return retVal;
        }
    }
}
