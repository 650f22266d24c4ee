namespace CalnoRix.ZalriVio.Client.LocalSMTP
{
    /// <summary>
    /// One message for the local SMTP provider: recipients, body and subject, in the order the
    /// callers give them.
    /// </summary>
    public class LocalSMTPMessageInfo
    {
        public LocalSMTPMessageInfo(string to, string cc, string message, string subject)
        {
            To = to;
            CC = cc;
            Message = message;
            Subject = subject;
        }

        public string To { get; }
        public string CC { get; }
        public string Message { get; }
        public string Subject { get; }
    }
}
