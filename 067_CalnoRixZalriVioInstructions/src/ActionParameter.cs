namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// One input or output of an action as the actions API describes it.
    /// </summary>
    public class ActionParameter
    {
        public ActionParameter()
        {
        }

        public ActionParameter(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public ActionUIParameterType ParameterType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The value the action takes when the caller gives none; also the example the API shows.
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// The values the parameter takes; it gives the API's example when there is no default.
        /// </summary>
        public ParameterValidator Validator { get; set; }
    }
}
