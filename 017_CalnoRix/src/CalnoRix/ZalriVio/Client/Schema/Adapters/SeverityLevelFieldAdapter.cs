/*
 * Variants of the perf-counter field adapter that change how filter expressions are parsed and
 * compared for particular counter kinds. The severity and scoring adapters read an expression term
 * as an enum member name. If that fails, they log a warning and fall back to base parsing. The
 * labeled adapter starts counters with the not-available tag and leaves untagged drive-space
 * counters out of filtering. The configurable severity adapter compares a counter's current value,
 * cast to eConfigurableSeverityLevel, against the parsed term.
 */
using System;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Schema.Serialization;
using CalnoRix.Common;


namespace CalnoRix.ZalriVio.Client.Schema.Adapters
{
    public class SeverityLevelFieldAdapter : PerfCounterFieldAdapter
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger("SeverityLevelFieldAdapter");
        protected override object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
        {
            try
            {
                // The name is turned into its numeric value and then parsed like a formatted
                // property, so the expression object has the same form as stored values.
                int res = (int)Enum.Parse(typeof(eRecordSeverityLevel), expressionTerm);
                return base.ParseFormattedProperty(res.ToString(), fieldDescriptor, SerializationContext.Empty);
            }
            catch (Exception e)
            {
                log.Warn("event_name=ExpressionParseFault expression=" + expressionTerm, e);
            }
            return base.ParseExpressionObject(expressionTerm, fieldDescriptor);
        }
    }

    public class ScoringCounterFieldAdapter : PerfCounterFieldAdapter
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger("ScoringCounterFieldAdapter");
        protected override object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
        {
            try
            {
                return Enum.Parse(typeof(eSeverityLevel), expressionTerm);
            }
            catch (Exception e)
            {
                log.Warn("event_name=ExpressionParseFault expression=" + expressionTerm, e);
            }
            return base.ParseExpressionObject(expressionTerm, fieldDescriptor);
        }
    }

    public class LabeledFieldAdapter : PerfCounterFieldAdapter
    {

        protected override PerfData CreateCounterInstance(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            PerfData pdata = base.CreateCounterInstance(fieldDescriptor, context);
            // The counter may be null, so the tag is set only when one was created.
            pdata?.UpdateTag(PerfData.NA.Tag);//to allow decode missing updates

            return pdata;
        }

        public override bool CompareSimpleExpression(string expressionTerm, object value, ZalriVioFieldDescriptor fieldDescriptor, out int res)
        {
            res = -1;
            // A DriveSpacePerfCounter whose tag is null or equals the NA tag (compared without
            // regard to case) returns false with res -1. Other values use the base comparison.
            if (value is DriveSpacePerfCounter)
            {
                //DriveSpacePerfCounter != null and Tag != null and not equal to PerfData.NA.Tag
                if ((value as DriveSpacePerfCounter).Tag == null || string.Compare((value as DriveSpacePerfCounter).Tag, PerfData.NA.Tag, true) == 0)
                {
                    //Tag == null or Tag =="N/A" - exclude from filtering
                    return false;
                }
            }
            return base.CompareSimpleExpression(expressionTerm, value, fieldDescriptor, out res);//fallback CompareSimpleExpression to base data type
        }
    }

    public class ConfigurableSeverityLevelFieldAdapter : PerfCounterFieldAdapter
    {

        
        protected override object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
        {
            try
            {
                // A term that is not an enum name throws and is quietly ignored; base parsing is
                // used instead.
                return Enum.Parse(typeof(eConfigurableSeverityLevel), expressionTerm);
            }
            catch (Exception){ }
            return base.ParseExpressionObject(expressionTerm, fieldDescriptor);
        }

        public override bool CompareSimpleExpression(string expressionTerm, object value, ZalriVioFieldDescriptor fieldDescriptor, out int res)
        {
            res = -1;
            try
            {
                // Both sides are converted before comparing. Any exception along the way makes the
                // base comparison run with the original value.
                value = ConvertDataType(value, fieldDescriptor);
                object expressionObject = this.ParseExpressionObject(expressionTerm, fieldDescriptor);
                res = CompareExpressionObjects(value, expressionObject);
                return true;
            }
            catch (Exception) { }
            return base.CompareSimpleExpression(expressionTerm, value, fieldDescriptor, out res);
        }

        protected override object ConvertDataType(object data, ZalriVioFieldDescriptor fieldDescriptor)
        {
            // Anything that is not a ConfigurableSeverityLevelCounter becomes -1 cast to the enum,
            // so it compares as a value distinct from parsed levels.
            eConfigurableSeverityLevel res = (eConfigurableSeverityLevel)(-1);

            try
            {
                ConfigurableSeverityLevelCounter counter = data as ConfigurableSeverityLevelCounter;
                if (counter != null)
                    res = (eConfigurableSeverityLevel)counter.fCurrentValue;
            }
            catch (Exception) { }

            return res;
        }

        /// <summary>
        /// A null value equals only a null expression (0) and otherwise gives -1. IComparable
        /// values use CompareTo. Other values give 0 if they are equal, else -1.
        /// </summary>
        protected override int CompareExpressionObjects(object value, object expressionObject)
        {
            int res = -1;
            if (value == null)
            {
                return expressionObject == null ? 0 : -1;
            }

            if (value is IComparable)
            {
                return (value as IComparable).CompareTo(expressionObject);
            }

            if (value.Equals(expressionObject))
                res = 0;
            return res;
        }
    }
}
