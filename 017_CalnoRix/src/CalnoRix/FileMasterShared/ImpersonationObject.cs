namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The alternative account the file system actions run with.
    /// </summary>
    public class ImpersonationObject
    {
        public ImpersonationObject(string userName, string password, string domain)
        {
            UserName = userName;
            Password = password;
            Domain = domain;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string Domain { get; private set; }
    }
}
