namespace CalnoRix.DrateVio.Lib.Enums
{
    /// <summary>
    /// Defines the operator to be used in decision points of the script
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// And operator
        /// </summary>
        And=0,
        /// <summary>
        /// Or operator
        /// </summary>
        Or=1
    }
}
