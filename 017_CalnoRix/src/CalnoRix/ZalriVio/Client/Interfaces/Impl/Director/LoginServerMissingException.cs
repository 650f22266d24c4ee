using System;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    /// <summary>
    /// No logon server is configured, so there is no server to log on to.
    /// </summary>
    [Serializable]
    public class LoginServerMissingException : Exception
    {
        public LoginServerMissingException()
            : base("No logon server is configured.")
        {
        }
    }
}
