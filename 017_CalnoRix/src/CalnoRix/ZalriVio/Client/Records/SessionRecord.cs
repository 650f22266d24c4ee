namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>Names of session record properties.</summary>
    public static class SessionRecord
    {
        public static class SessionConstants
        {
            /// <summary>The property holding the time the session was created.</summary>
            public const string SESSION_CREATE_TIME = "SessionCreateTime";

            /// <summary>The property holding the time the user logged in.</summary>
            public const string LOGIN_TIME = "dtLoginTime";
        }
    }
}
