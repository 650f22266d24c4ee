using CalnoRix.ZalriVio.Security;

namespace CalnoRix.ZalriVio.Instructions.SBA
{
    /// <summary>
    /// A script argument filled from shared credentials: the parameter it is passed as, its
    /// position, and the account (user, domain, password). It is not put on the command line.
    /// </summary>
    public class SharedCredentialsArgumentSetUp
    {
        public string ParameterName { get; set; }
        public int ArgumentIndex { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public PasswordString Password { get; set; }
    }
}
