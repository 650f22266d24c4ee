using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// One of a fixed list of values.
    /// </summary>
    public class ListValidator : ParameterValidator
    {
        public ListValidator(params string[] values)
        {
            Values = new List<string>(values ?? new string[0]);
        }

        public List<string> Values { get; private set; }

        public override object GetExampleValue()
        {
            return Values.Count > 0 ? Values[0] : null;
        }
    }
}
