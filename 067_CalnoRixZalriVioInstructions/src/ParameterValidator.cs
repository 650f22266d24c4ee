namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The values that an action parameter takes, as the actions API describes them.
    /// </summary>
    public abstract class ParameterValidator
    {
        /// <summary>
        /// A value the parameter takes, which the API shows as the example.
        /// </summary>
        public abstract object GetExampleValue();
    }
}
