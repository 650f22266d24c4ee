/*
 * Wraps a comparison operator for display in a combo box: ToString turns the operator, together
 * with the isEquals flag, into readable text through eComparationOperatorClass.
 */
using CalnoRix.ZalriVio.Client.IcidentsTriggers;

namespace paConsole.UI.FilterEditor
{
public class ComparisonOperatorComboBoxItem
  {
    private bool _isEquals;

    public bool isEquals
    {
      get { return _isEquals; }
      set { _isEquals = value; }
    }
    public ComparisonOperatorComboBoxItem(eComparationOperator comparisonOperator)
    {
      this.ComparisonOperator = comparisonOperator;
    }
    public eComparationOperator ComparisonOperator { get; set; }

    public override string ToString()
    {
      return eComparationOperatorClass.GetComparisonOperatorText(this.ComparisonOperator, this.isEquals);
    }
  }
}
