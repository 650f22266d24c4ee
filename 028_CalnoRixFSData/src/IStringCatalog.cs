namespace CalnoRix.FSData {
    /// <summary>
    /// Manages a set of unique strings and returns numeric references
    /// </summary>
    public interface IStringCatalog {
        /// <summary>
        /// Returns a key for the string; the same text gives the same key.
        /// </summary>
        long WriteString (string str);
        string GetString (long key);
        /// <summary>
        /// Returns the number of bytes written; BufferSize is what is still pending.
        /// </summary>
        long Commit ();
        long BufferSize { get; }
    }
}
