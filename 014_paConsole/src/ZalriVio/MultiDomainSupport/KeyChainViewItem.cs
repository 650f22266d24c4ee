using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace ZalriVio.MultiDomainSupport
{
    /// <summary>
    /// A row of the credentials key chain grid (ucCredentialKeychain): the key chain item it shows,
    /// with the columns bound to its names.
    /// </summary>
    public class KeyChainViewItem
    {
        public KeyChainViewItem(KeyChainItem keyChain)
        {
            KeyChain = keyChain;
        }

        public KeyChainItem KeyChain { get; private set; }

        public bool IsShared
        {
            get { return KeyChain.IsShared; }
        }

        public string FriendlyName
        {
            get { return KeyChain.FriendlyName; }
        }

        public string UserName
        {
            get { return KeyChain.UserName; }
        }

        public string UserDomain
        {
            get { return KeyChain.UserDomain; }
        }
    }
}
