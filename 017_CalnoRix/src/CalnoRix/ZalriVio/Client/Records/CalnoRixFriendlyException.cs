using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// An error whose message is meant to be shown to the user as it is.
    /// </summary>
    public class CalnoRixFriendlyException : Exception
    {
        public CalnoRixFriendlyException(string message) : base(message)
        {
        }
    }
}
