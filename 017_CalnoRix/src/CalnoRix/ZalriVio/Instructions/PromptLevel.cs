namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// How grave a prompt is, which sets the icon it is shown with.
    /// </summary>
    public enum PromptLevel
    {
        Info = 1,
        Question = 2,
        Warning = 3,
        Error = 4
    }
}
