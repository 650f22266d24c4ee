namespace paConsole.UI
{
    /// <summary>
    /// The event log entry types as the events view keys them: the ranks of
    /// CalnoRix.ZalriVio.Client.paELEntryType (its ToInt), by which the event log queue counts the
    /// visible entries and the view looks up their images.
    /// </summary>
    public static class paELEntryType
    {
        public const int Warning = 0;
        public const int Error = 1;
        public const int FailureAudit = 2;
        public const int Information = 3;
        public const int SuccessAudit = 4;
    }
}
