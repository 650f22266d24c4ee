/*
 * Holds one registry key together with the computer, user, domain and an exist value kept as text,
 * and builds a display name from them.
 */
namespace CalnoRix.RegMasterUI
{
    public class KeyEntry
    {
     
        private string _registryKey;
        private string _computer;
        private string _user;
        private string _domain;
        /// <summary>
        /// Kept as a string rather than a bool, stored exactly as passed in.
        /// </summary>
        private string _exist;

        public KeyEntry()
        {
            
        }
        public KeyEntry(string registryKey,string sComputer,string sUser,string sDomain, string sExists)
        {
            this.RegistryKey = registryKey;
            this.Computer = sComputer;
            this.User = sUser;
            this.Domain = sDomain;
            this.Exist = sExists;
        }

        public string RegistryKey
        {
            get { return _registryKey; }
            set { _registryKey = value; }
        }

        public string Computer
        {
            get { return _computer; }
            set { _computer = value; }
        }

        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        public string Exist
        {
            get { return _exist; }
            set { _exist = value; }
        }

        public string GetUniqueName()
        {
            if (!string.IsNullOrEmpty(User) || !string.IsNullOrEmpty(Domain))
            {
                return Computer + ":" + Domain + @"\" + User;
            }
            return Computer;
        }
    }
}
