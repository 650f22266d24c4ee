/*
 * Four PerfCounter-based field adapters that differ in how expression terms are parsed and
 * compared. Three of them first try to parse a term as an enum name and fall back to the base
 * parser when that throws. The labeled adapter instead tags new counters as NA and refuses to
 * compare drive-space counters without a real tag. The configurable adapter compares a counter's
 * current value, read as its enum, against the parsed term.
 */
using System;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema.Serialization;
using log4net;
using CalnoRix.ZalriVio.Client.SchemaFields;
namespace CalnoRix.ZalriVio.Client.SchemaFields
{
  public class SeverityLevelFieldAdapter : PerfCounterFieldAdapter
  {
    private static ILog expLogger = LogManager.GetLogger("SeverityLevelFieldAdapter");

    public SeverityLevelFieldAdapter()
    {
    }

    protected override object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
    {
      try
      {
          // The enum name is turned into its integer text and reparsed as a formatted property, so
          // the term reaches the field's own parser as a number.
          int ival = (int)Enum.Parse(typeof(eRecordSeverityLevel), expressionTerm);

          return this.ParseFormattedProperty(ival.ToString(), fieldDescriptor, SerializationContext.Empty);
      }
      catch(Exception ex)
      {
        expLogger.Warn("event_name=ExpressionParseFault expression=" + expressionTerm , ex);
      }

      // Reached only after a failed enum parse, which has been logged as a warning.
      return base.ParseExpressionObject(expressionTerm, fieldDescriptor);
 
    }
    
  }
  public class ScoringCounterFieldAdapter : PerfCounterFieldAdapter
  {
    private static ILog expLogger = LogManager.GetLogger("ScoringCounterFieldAdapter");

    public ScoringCounterFieldAdapter()
    {
    }

    protected override object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
    {
      try
      {
            // Unlike the severity-level adapter, this returns the enum value itself, not a
            // reparsed property value.
            return Enum.Parse(typeof(eSeverityLevel), expressionTerm);
      }
      catch (Exception ex)
      {
        expLogger.Warn("event_name=ExpressionParseFault expression=" + expressionTerm, ex);
      }

      return base.ParseExpressionObject(expressionTerm, fieldDescriptor);

    }

  }
  public class LabeledFieldAdapter : PerfCounterFieldAdapter
  {
    public LabeledFieldAdapter()
    {
    }

    protected override PerfData CreateCounterInstance(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
    {
      PerfData res = base.CreateCounterInstance(fieldDescriptor, context);
      if (res != null)
      {
        // New counters start with the NA tag, whatever tag the base gave them.
        res.UpdateTag(PerfData.NA.Tag);
      }

      return res;
    }

    public override bool CompareSimpleExpression(string expressionTerm, object value, ZalriVioFieldDescriptor fieldDescriptor, out int res)
    {
      res = -1;
      if (value is DriveSpacePerfCounter)
      {
        // A drive-space counter whose tag is null or NA (case-insensitive) is not compared: the
        // result is false with res -1.
        if ((value as DriveSpacePerfCounter).Tag == null || (string.Compare((value as DriveSpacePerfCounter).Tag,PerfData.NA.Tag,true) == 0))
          return false;
      }

      return base.CompareSimpleExpression(expressionTerm, value, fieldDescriptor, out res);
    }

  }
  public class ConfigurableSeverityLevelFieldAdapter : PerfCounterFieldAdapter
  {
    public ConfigurableSeverityLevelFieldAdapter()
    {
    }

    protected override object ParseExpressionObject(string expressionTerm, ZalriVioFieldDescriptor fieldDescriptor)
    {
      try
      {
          // Parse failures here fall back to the base without any warning.
          return Enum.Parse(typeof(eConfigurableSeverityLevel), expressionTerm);
      }
      catch (Exception)                               
      {
      }

      return base.ParseExpressionObject(expressionTerm, fieldDescriptor);

    }

    public override bool CompareSimpleExpression(string expressionTerm, object value, ZalriVioFieldDescriptor fieldDescriptor, out int res)
    {
      res = -1;
      try
      {
        // The value is reduced to an enum level and compared with the parsed term; any exception
        // falls back to the base comparison.
        value = this.ConvertDataType(value, fieldDescriptor);
        object exprObj = ParseExpressionObject(expressionTerm, fieldDescriptor);
        res = CompareExpressionObjects(value, exprObj);
        return true;
      }
      catch (Exception)
      {
      }

      return base.CompareSimpleExpression(expressionTerm, value, fieldDescriptor, out res);
    }

    public override object ConvertDataType(object data, ZalriVioFieldDescriptor fieldDescriptor)
    {
      // -1 stands for any data that is not a ConfigurableSeverityLevelCounter; a counter's
      // fCurrentValue is cast to the enum.
      eConfigurableSeverityLevel level = (eConfigurableSeverityLevel)(int)-1; 
      //try to convert from configurableSeverityLevel
      try
      {
        ConfigurableSeverityLevelCounter lvlcntr = data as ConfigurableSeverityLevelCounter;
        if (lvlcntr != null)
          level = (eConfigurableSeverityLevel)lvlcntr.fCurrentValue;        
        return level;
      }
      catch(Exception)
      {
      }
      return level;

    }

    protected override int CompareExpressionObjects(object value, object expressionObject)
    {
      int oRes = -1;

      // Null matches only a null term.
      if (value == null)
      {
        if (expressionObject == null)
          return 0;
        else          
          return -1;
      }

      // An enum level compares through CompareTo, which throws for an object of another type;
      // CompareSimpleExpression catches that and falls back to the base comparison.
      if (value is IComparable)
      {
        return ((IComparable)value).CompareTo(expressionObject);
      }

      if (value.Equals(expressionObject))        
        oRes = 0;      

      return oRes;

    }

  }
}
