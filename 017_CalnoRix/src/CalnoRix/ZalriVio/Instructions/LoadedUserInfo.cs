namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A user whose hive is loaded on a machine, as the machine reports it for the registry and
    /// file system accounts requests: the user's SID, account name and authority.
    /// </summary>
    public class LoadedUserInfo
    {
        public string SID { get; set; }

        public string Account { get; set; }

        public string Authority { get; set; }
    }
}
