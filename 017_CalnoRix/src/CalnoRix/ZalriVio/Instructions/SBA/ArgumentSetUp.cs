namespace CalnoRix.ZalriVio.Instructions.SBA
{
    /// <summary>
    /// How one argument of a scripted action is set up on the action: which script argument it is
    /// (name, number, the caption shown for it), whether its typing is masked, and its value. The
    /// action carries a list of them ("argumentSetup", "argumentData"), keyed by Id when saved.
    /// </summary>
    public class ArgumentSetUp
    {
        public string Id { get; set; }
        public string ArgName { get; set; }
        public int ArgNum { get; set; }
        public string Caption { get; set; }
        public bool MaskTypedCharacters { get; set; }
        public string Value { get; set; }
    }
}
