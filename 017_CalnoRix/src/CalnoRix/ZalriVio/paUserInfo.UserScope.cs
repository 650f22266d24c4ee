using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The signed-in user as the user an action is run for (kept apart so the user info stands
    /// without the instructions' user scope).
    /// </summary>
    public partial class paUserInfo
    {
        public static implicit operator UserScope(paUserInfo user)
        {
            if (user == null)
                return null;
            return new UserScope
            {
                UserId = user.UserId.ToString(),
                UserEmail = user.Email,
                Username = user.UserName
            };
        }
    }
}
