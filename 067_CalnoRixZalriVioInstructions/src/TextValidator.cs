namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A text that matches ValidationRegex.
    /// </summary>
    public class TextValidator : ParameterValidator
    {
        public string ValidationRegex { get; set; }

        public override object GetExampleValue()
        {
            return string.Empty;
        }
    }
}
