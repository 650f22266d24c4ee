namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public static partial class UserTokens
    {
        /// <summary>
        /// Set when the engine runs as the monitor service, whose user identity comes from the
        /// directory connection rather than from a signed-in console user.
        /// </summary>
        public static bool IdentityFromADConnection { get; set; }
    }
}
