/*
 * Represents one filter condition as a tree node: a field, a comparison operator, a value, a
 * logical connective to the previous sibling and a negation. A node is built either from a field
 * descriptor chosen in the editor or by parsing a stored FilterNodeDescriptor. In both cases the
 * field's editor settings or its performance counter format decide whether the value is a memory
 * size or a time span. SetText, RefreshText and the Value setter keep the visible label in step
 * with this state. Expression and GetLDAPstring turn the state back into filter text, scaling
 * memory and time values to bytes and TimeSpan form.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CalnoRix.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using IncidentsActions = CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.FilterEditorInfos;

namespace paConsole.UI.FilterEditor
{
  public class FilterNode : TreeNode
    {
      /// <summary>
      /// Label without the value or the connective; the Value setter appends the value to it, and
      /// SetBaseText replaces it.
      /// </summary>
      private string text;
      /// <summary>
      /// Unprefixed label last passed to SetText, kept so RefreshText can rebuild the text with the
      /// current connective.
      /// </summary>
      private string _tempText;
      /// <summary>
      /// TreeNode.Clone creates the copy of a derived node through a parameterless constructor, and
      /// Clone below then copies the state onto it.
      /// </summary>
      public FilterNode()
      {
        
          }

      public FilterNode(string text, ZalriVioFieldDescriptor fieldDescriptor, IncidentsActions.eLogicalConnectives connective, IncidentsActions.eLogicalNegation negation, bool isCollection)
              :base(text)
        {
        this.text = text;
        _tempText = text;

        // Collection nodes have no descriptor, so their key is "Collection" followed by this
        // instance's hash code.
        this.Name = fieldDescriptor != null ? fieldDescriptor.Header : "Collection" + GetHashCode().ToString();

        this.FieldDescriptor = fieldDescriptor;
        this.Connective = connective;
        this.Negation = negation;
        this.IsCollection = isCollection;
       
        try
        {
          // Editor settings take precedence: the counter format below is consulted only when the
          // field has no FilterEditorInfo.
          if (fieldDescriptor != null)
          {
            FilterEditorInfo _filterEditorInfo = fieldDescriptor.Settings["FilterEditorInfo"] as FilterEditorInfo;

            if (_filterEditorInfo != null)
            {
              switch (_filterEditorInfo.FilterEditorType)
              {
                case "Memory":
                  HasMemorySizeType = true;
                  break;
                case "TimeSpan":
                  HasTimeUnits = true;
                  break;
                default:
                  break;
              }
            }
            else
            {
              CounterDescriptorCollection _counters;
              CounterDescriptor _counter;
              // A unit comes from the counter's NumberFormat only when the column type derives
              // from PerfData and a default counter is registered under the table and field name;
              // "Bytes" marks a memory size.
              if (typeof (PerfData).IsAssignableFrom(fieldDescriptor.ColumnType) &&
                  ConsoleSchemaFactory.DefaultCounters.TryGetValue(fieldDescriptor.TableName, out _counters) &&
                  _counters.TryGetValue(fieldDescriptor.Name, out _counter))
              {
                switch (_counter.PaintStyle.NumberFormat)
                {
                 
                  case "Bytes":
                    HasMemorySizeType = true;
                    break;
                  case "TimeSpan":
                    HasTimeUnits = true;
                    break;
                  default:
                    break;
                }
              }
            }
          }
        }
        catch (Exception)
        {
          
        }
      }
      
      /// <summary>
      /// Rebuilds a node from a stored descriptor; the expression must not be empty and its column
      /// must exist in the schema for the given table, otherwise an exception is thrown.
      /// </summary>
      public FilterNode(string tableName, FilterNodeDescriptor node)
        {
          if (string.IsNullOrEmpty(node.Expression))
          {
            throw new Exception("");
          }

          Connective = (IncidentsActions.eLogicalConnectives)node.Connective;
          Negation = (IncidentsActions.eLogicalNegation) node.Negation;

          eComparationOperator _comparationOperator;
          string _variable;
          // GetColumnName parses the stored expression and returns the field name, passing out the
          // operator and the value text.
          string _fieldName = node.GetColumnName( out _comparationOperator, out _variable);
          this.ComparisonOperator = _comparationOperator;
          // The value goes to the field, not to the Value property, so the node's label is not
          // rewritten here.
          _value = _variable;

          this.FieldDescriptor = ZalriVioSchemaFactory.Schema.GetField( tableName, _fieldName);
          IsRegex = node.IsRegex;

          if (this.FieldDescriptor == null)
          {
            throw new Exception("Property was not found");
          }

          FilterEditorInfo _filterEditorInfo = FieldDescriptor.Settings["FilterEditorInfo"] as FilterEditorInfo;

          if (_filterEditorInfo != null)
          {
            // Fields edited as strings, matched ignoring case, carry no comparison operator; the
            // unit switch below matches its names case-sensitively.
            if (string.Compare(_filterEditorInfo.FilterEditorType, "string", StringComparison.OrdinalIgnoreCase) == 0)
            {
              this.ComparisonOperator = eComparationOperator.None;
            }
            switch (_filterEditorInfo.FilterEditorType)
            {
              case "Memory":
                HasMemorySizeType = true;
                break;
              case "TimeSpan":
                HasTimeUnits = true;
                break;
             
              default:
                break;
            }
          }
          // if not a string, we'll check the PaintStyle NumberFormat
          else if  (FieldDescriptor.ColumnType == typeof(string))
          {
            // String columns without editor settings also drop the operator.
            this.ComparisonOperator = eComparationOperator.None;
          }
          else
          {
            CounterDescriptorCollection _counters;
            CounterDescriptor _counter; 
            // Same counter lookup as in the first constructor; a missing table or counter leaves
            // both unit flags false.
            if (typeof(PerfData).IsAssignableFrom(FieldDescriptor.ColumnType) &&
                ConsoleSchemaFactory.DefaultCounters.TryGetValue(FieldDescriptor.TableName, out _counters) &&
                _counters.TryGetValue(FieldDescriptor.Name, out _counter))
            {
              switch (_counter.PaintStyle.NumberFormat)
              {
                case "Bytes":
                  HasMemorySizeType = true;
                  break;
                case "TimeSpan":
                 HasTimeUnits = true;
                  break;
                default:
                  break;
              }
            }
          }
        }

      /// <summary>
      /// Hides TreeNode.Text with a read-only version, so code holding a FilterNode must change the
      /// label through SetText, SetBaseText or Value.
      /// </summary>
      public new string Text
      {
        get { return base.Text; }        
      }


      /// <summary>
      /// Every node except the first is prefixed with its connective's enum name; at Index 2 with
      /// "CPU &gt; 80" the label becomes that name, a space and then "CPU &gt; 80". The unprefixed
      /// text is kept for RefreshText.
      /// </summary>
      public void SetText(string text)
      {
        _tempText = text;
        if (Index > 0)
        {
          text = string.Format("{0} {1}", Connective, text);
        }

        base.Text = text;
      }

      /// <summary>
      /// Call after nodes are reordered or a connective changes, so a node that becomes first loses
      /// its prefix and the others show the current one.
      /// </summary>
      public void RefreshText()
      {
        SetText( _tempText);
      }
      public ZalriVioFieldDescriptor FieldDescriptor { get; set; }
      public IncidentsActions.eLogicalConnectives Connective { get; set; }
      public IncidentsActions.eLogicalNegation Negation { get; set; }
      public bool IsCollection { get; set; }
      /// <summary>
      /// Setting the value rewrites the label as the base text plus the value: "CPU" and 80 give
      /// "CPU 80", with no connective prefix. An empty value leaves just the base text.
      /// </summary>
      public object Value
      {
        get { return _value; }
        set
        {
          _value = value;
          base.Text = text + (this.IsEmptyValue ? string.Empty : (" " + _value.ToString()));
        }
      }
      public bool IsRegex { get; set; }
      public eComparationOperator ComparisonOperator { get; set; }
      public FilterEditorsUI.eMemorySizeType MemorySizeType { get; set; }
      public bool HasMemorySizeType { get; set; }
      public string NumberFormat { get; set; }
      public ZalriVio.Common.Enums.TimeUnits TimeUnits { get; set; }
      public bool HasTimeUnits { get; set; }
      /// <summary>
      /// True for the node at position 0 among its siblings, the one SetText shows without a
      /// connective.
      /// </summary>
      public bool IsFirstVar
      {
        get { return Index == 0; }
      }
      
           /// <summary>
           /// Collections read "true" or "false". Otherwise IsNot gives "does not" with Equal and
           /// "is not" with any other operator, while the positive form gives an empty string with
           /// Equal and "is" otherwise.
           /// </summary>
           public string NegationText
            {
              get
              {
                if (IsCollection)
                {
                  
                         
                      return (Negation == IncidentsActions.eLogicalNegation.IsNot) ? "false" : "true";
                }
                else
                {

                  if (Negation == IncidentsActions.eLogicalNegation.IsNot)
                  {
                    return (ComparisonOperator != eComparationOperator.Equal) ? "is not" : "does not";
                  }
                  else
                  {
                    return (ComparisonOperator != eComparationOperator.Equal) ? "is" : "";
                  }
                }
              }
            }

      /// <summary>
      /// Collection nodes have no descriptor and use a fixed caption.
      /// </summary>
      public string Header
      {
        get { return FieldDescriptor == null ? "This collection is" : FieldDescriptor.Header; }
      }
      public bool IsEmptyValue
      {
        // Convert.ToString turns null into an empty string, so null and "" count as empty while 0
        // does not.
        get { return string.IsNullOrEmpty(Convert.ToString(_value));}
      }
      public string Expression
      {
        get
        {
          // Time units are passed only when the field is a time span, and collections pass a null
          // field name.
          return IncidentTriggerHelper.BuildExpression(IsCollection, Negation, ComparisonOperator,
            FieldDescriptor?.Name,
            Value, HasTimeUnits ? (ZalriVio.Common.Enums.TimeUnits?)TimeUnits : null);
        }
      }
      
        /// <summary>
        ///   Returns new instance of the object
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
          FilterNode _cloned = base.Clone() as FilterNode;
          _cloned.FieldDescriptor = this.FieldDescriptor;
          _cloned.Connective = this.Connective;
          _cloned.Negation = this.Negation;
          _cloned.IsCollection = this.IsCollection;
          // Value is copied before SetText, so the clone's final label comes from SetText with its
          // connective prefix rather than from the Value setter.
          _cloned.Value = this.Value;
          _cloned.ComparisonOperator = this.ComparisonOperator;
          _cloned.IsRegex = this.IsRegex;
          _cloned.SetText(this._tempText);
          return _cloned;
        }



        /// <summary>
        /// Converts the filter node to an LDAP filter string
        /// </summary>
        /// <returns></returns>
        public string GetLDAPstring()
        {
          StringBuilder sb = new StringBuilder();
          // Collections and empty values produce no LDAP text, and callers get an empty string.
          if (this.IsCollection)
          {
            return string.Empty;
          }

          if (this.IsEmptyValue)
          {
            return string.Empty;
          }

          // Only the item's operator is read, so isEquals has no effect here.
          ComparisonOperatorComboBoxItem comparisonOperatorComboBoxItem = new ComparisonOperatorComboBoxItem(this.ComparisonOperator);
          string comparationText = GetComparationText(comparisonOperatorComboBoxItem);


          

          // Time is checked before memory, so a node flagged for both is written as a time span.
          if (this.HasTimeUnits)
          {
            return GetLDAPstringANDTime(comparationText);
          }

          if (this.HasMemorySizeType)
          {
            return GetLDAPstringANDMemory(comparationText);

          }


          // Negation wraps the clause: field Cpu, GreaterThan and 80 give "(Cpu>80)", or
          // "(!(Cpu>80))" when negated.
          if (Negation == IncidentsActions.eLogicalNegation.IsNot)
          {
            sb.AppendFormat("(!({0}{1}{2}))", FieldDescriptor.Name, comparationText, this.Value == null ? string.Empty : this.Value.ToString());
          }
          else
          {
            sb.AppendFormat("({0}{1}{2})", FieldDescriptor.Name, comparationText, this.Value == null ? string.Empty : this.Value.ToString());
          }
          return sb.ToString();
        }

        private string GetComparationText(ComparisonOperatorComboBoxItem comparisonOperatorComboBoxItem)
        {
          switch (comparisonOperatorComboBoxItem.ComparisonOperator)
          {
            case eComparationOperator.Equal:
              return "=";
            case eComparationOperator.GreaterThanOrEqual:
              return ">=";
            case eComparationOperator.LessThanOrEqual:
              return "<=";
            case eComparationOperator.GreaterThan:
              return ">";
            case eComparationOperator.LessThan:
              return "<";
            default:
              // None and any operator not listed fall back to equality.
              return "=";
          }
        }

        /// <summary>
        /// Scales the value to bytes by its unit, so 5 in MB becomes 5 * 1024 * 1024 = 5242880. The
        /// value must convert to Int64, and with any other unit 0 is written.
        /// </summary>
        private string GetLDAPstringANDMemory(string compareText)
        {
          long memoryValue = 0;
          switch (MemorySizeType)
          {
            case FilterEditorsUI.eMemorySizeType.KB:
              memoryValue = Convert.ToInt64(_value) * 1024;
              break;
            case FilterEditorsUI.eMemorySizeType.MB:
              memoryValue = Convert.ToInt64(_value) * 1024 * 1024;
              break;
            case FilterEditorsUI.eMemorySizeType.GB:
              memoryValue = Convert.ToInt64(_value) * 1024 * 1024 * 1024;
              break;
          }

          if (Negation == IncidentsActions.eLogicalNegation.IsNot)
          {
            return string.Format("(!({0}{1}{2}))", FieldDescriptor.Name, compareText, memoryValue.ToString());
          }
          else
          {
            return string.Format("({0}{1}{2})", FieldDescriptor.Name, compareText, memoryValue.ToString());
          }
        }

      

        /// <summary>
        /// Converts the number in its unit to a TimeSpan written in its invariant form, so 1.5
        /// hours becomes "01:30:00". Any other unit leaves it at zero, "00:00:00".
        /// </summary>
        private string GetLDAPstringANDTime(string comparisonOperator)
        {
          TimeSpan timeSpan = TimeSpan.FromMinutes(0);
          switch (TimeUnits)
          {
            case ZalriVio.Common.Enums.TimeUnits.Seconds:
              timeSpan = TimeSpan.FromSeconds(Convert.ToDouble(_value));
              break;
            case ZalriVio.Common.Enums.TimeUnits.Minutes:
              timeSpan = TimeSpan.FromMinutes(Convert.ToDouble(_value));
              break;
            case ZalriVio.Common.Enums.TimeUnits.Hours:
              timeSpan = TimeSpan.FromHours(Convert.ToDouble(_value));
              break;
            case ZalriVio.Common.Enums.TimeUnits.Days:
              timeSpan = TimeSpan.FromDays(Convert.ToDouble(_value));
              break;
          }

          if (Negation == IncidentsActions.eLogicalNegation.IsNot)
          {
            return string.Format("(!({0}{1}{2}))", FieldDescriptor.Name, comparisonOperator, timeSpan.ToString());
          }
          else
          {
            return string.Format("({0}{1}{2})", FieldDescriptor.Name, comparisonOperator, timeSpan.ToString());
          }
        }

      /// <summary>
      /// Raw value behind Value; the second constructor writes it directly as parsed text.
      /// </summary>
      private object _value;

      /// <summary>
      /// Takes a byte count as text and stores it in whole kilobytes: "2048" gives 2 and "1500"
      /// gives 1 because the division truncates. GetLDAPstringANDMemory multiplies it back by 1024.
      /// The text must parse as Int64.
      /// </summary>
      public void SetMemorySizeTypeValue(string value)
      {
        Value = Convert.ToInt64(value) / 1024;
        MemorySizeType = FilterEditorsUI.eMemorySizeType.KB;
      }

      /// <summary>
      /// Picks the largest nonzero component and stores the total in that unit: "1.12:00:00" gives
      /// 1.5 Days and "01:30:00" gives 1.5 Hours. Text that does not parse changes nothing, and a
      /// zero span or one with only milliseconds stores 0 and keeps the previous unit.
      /// </summary>
      public void SetTimeSpanValue(string value)
      {
        TimeSpan t;
        if (TimeSpan.TryParse(value, out t))
        {
          if (t.Days != 0)
          {
            Value = t.TotalDays;
            TimeUnits = ZalriVio.Common.Enums.TimeUnits.Days;

          }
          else if (t.Hours != 0)
          {
            Value = t.TotalHours;
            TimeUnits = ZalriVio.Common.Enums.TimeUnits.Hours;

          }
          else if (t.Minutes != 0)
          {
            Value = t.TotalMinutes;
            TimeUnits = ZalriVio.Common.Enums.TimeUnits.Minutes;
          }
          else if (t.Seconds != 0)
          {
            Value = t.TotalSeconds;
            TimeUnits = ZalriVio.Common.Enums.TimeUnits.Seconds;
          }
          else
          {
            Value = 0;
          }
        }
      }

      /// <summary>
      /// Changes only the label the Value setter builds on; the visible text follows on the next
      /// Value assignment.
      /// </summary>
      internal void SetBaseText(string text)
      {
        this.text = text;
      }
    }
}
