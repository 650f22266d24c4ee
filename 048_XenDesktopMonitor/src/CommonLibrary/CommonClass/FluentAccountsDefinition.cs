using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// A user with the applications it runs, keyed by the user name.
    /// </summary>
    public class FluentAccountsDefinition : IKeyedDef
    {
        public string Key => UserName;

        public string UserName { get; set; }

        public List<string> Applications { get; set; }

        public string FetchKey()
        {
            return Key;
        }
    }
}
