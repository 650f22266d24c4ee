namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The user an action is run for: the id that audits name, the UPN and e-mail address, and the
    /// user name.
    /// </summary>
    public class UserScope
    {
        public string UserId { get; set; }
        public string UserUpn { get; set; }
        public string UserEmail { get; set; }
        public string Username { get; set; }
    }
}
