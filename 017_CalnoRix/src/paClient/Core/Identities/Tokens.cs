/*
 * Groups the users and groups that make up a token set; ToList flattens them into one list of ids,
 * with users first and then groups, keeping any duplicates.
 */
using System.Collections.Generic;
using System.Linq;

namespace paClient.Core.Identities
{
    public class Tokens
    {
        private IEnumerable<User> users;
        private IEnumerable<Group> groups;

        /// <summary>
        /// Starting with empty lists lets ToList run on a new instance.
        /// </summary>
        public Tokens()
        {
            Users = new List<User>();
            Groups = new List<Group>();
        }

        public IEnumerable<User> Users
        {
            get => users;
            set => users = value;
        }

        public IEnumerable<Group> Groups
        {
            get => groups;
            set => groups = value;
        }

        public List<string> ToList()
        {
            var results = new List<string>(Users.Select(user => user.Id));
            results.AddRange(Groups.Select(group => group.Id));
            return results;
        }
    }
}
