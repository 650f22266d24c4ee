namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The context of this process, set once by the program's start-up (the console's launcher
    /// sets Console); until then it is Main.
    /// </summary>
    public static class paExecutionContext
    {
        public static paContext CurrentContext { get; set; }
    }
}
