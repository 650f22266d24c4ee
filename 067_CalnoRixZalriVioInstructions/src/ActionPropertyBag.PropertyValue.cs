namespace CalnoRix.ZalriVio.Instructions
{
    public partial class ActionPropertyBag
    {
        /// <summary>
        /// The value of the named property, or null when the bag has no such property. The name is
        /// looked up lower-cased, as the bag keys its properties.
        /// </summary>
        public object GetPropertyValue(string sName)
        {
            ActionProperty result;
            return this.TryGetValue(sName.ToLower(), out result) ? result.GetValue() : null;
        }
    }
}
