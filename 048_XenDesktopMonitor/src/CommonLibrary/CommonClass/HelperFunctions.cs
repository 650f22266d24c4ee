using System.Collections.Generic;
using System.Linq;

namespace CommonLibrary.CommonClass
{
    public static class HelperFunctions
    {
        /// <summary>
        /// Gives DOMAIN\user, or the user name alone when there is no domain; null without a user
        /// name.
        /// </summary>
        public static string buildUserName(string userName, string domain)
        {
            if (string.IsNullOrEmpty(userName))
                return null;

            if (string.IsNullOrEmpty(domain))
                return userName;

            return domain + "\\" + userName;
        }

        /// <summary>
        /// One account per user, with the distinct names of the applications the user runs.
        /// </summary>
        public static Dictionary<string, FluentAccountsDefinition> CreateUsers(Dictionary<string, List<string>> usersApps)
        {
            var users = new Dictionary<string, FluentAccountsDefinition>();
            foreach (var userApps in usersApps)
            {
                var account = new FluentAccountsDefinition
                {
                    UserName = userApps.Key,
                    Applications = (userApps.Value ?? new List<string>()).Distinct().ToList()
                };
                users[account.Key] = account;
            }

            return users;
        }
    }
}
