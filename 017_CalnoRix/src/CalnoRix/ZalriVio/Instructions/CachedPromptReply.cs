namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Where a prompt remembers the user's answer (a registry key path and value name) so that it
    /// is not asked again; SaveCacheOnlyFor limits that to one answer, None to any.
    /// </summary>
    public class CachedPromptReply
    {
        public string Path { get; set; }

        public string Name { get; set; }

        public UserOptions SaveCacheOnlyFor { get; set; }
    }
}
