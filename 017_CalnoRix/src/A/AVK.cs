namespace A
{
    /// <summary>
    /// An interface for a basic credential handler.
    /// </summary>
    internal interface AVK<T>
    {
        /// <summary>
        /// Returns the handler's result typed as T.
        /// </summary>
        T GetResult();
    }
}
