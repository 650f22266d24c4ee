namespace CalnoRix.DrateVio.Lib.Behaviors
{
    /// <summary>
    /// Factory interface for generic behaviors (trigger definitions, credentials etc)
    /// </summary>
    public interface IBPBehaviorFactory
    {
        /// <summary>
        /// Creates the behavior.
        /// </summary>
        /// <param name="id">The behavior identifier.</param>
        /// <param name="val">Serialized value.</param>
        BPBehavior CreateBehavior(int id, string val);
    }
}
