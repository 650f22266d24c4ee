namespace WelteTia
{
    /// <summary>
    /// Names shared by the dialogs that show the service's messages to the user.
    /// </summary>
    public static class MessagesConsts
    {
        /// <summary>
        /// The current user's key under which each answered message's id keeps its answer; the same
        /// key as TorraBexMessage.NOTIFICATION_TO_USER.
        /// </summary>
        public static readonly string NOTIFICATION_TO_USER = string.Format(@"SOFTWARE\CalnoRix\{0}\Console\WelteTia", "ZalriVio.Beta");
    }
}
