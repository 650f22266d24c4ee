namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A number between Low and High (each bound only when set).
    /// </summary>
    public class NumberValidator : ParameterValidator
    {
        public int? Low { get; set; }

        public int? High { get; set; }

        public override object GetExampleValue()
        {
            if (Low.HasValue)
                return Low.Value;
            return High.HasValue && High.Value < 0 ? High.Value : 0;
        }
    }
}
