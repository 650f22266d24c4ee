using System.Security.Principal;

namespace CalnoRix.Servers
{
    // Summary:
    //      A user's session on a remote server: the user's SID names the user's branch of
    //      the remote registry (HKEY_USERS\<SID>) and profile list entry.
    public class sxSession
    {
        private SecurityIdentifier _oSID;                                       // SID of the session's user

        public sxSession(SecurityIdentifier oSID)
        {
            _oSID = oSID;
        }

        // Summary:
        //      Returns the SID of the session's user
        public SecurityIdentifier oSID
        {
            get { return _oSID; }
        }
    }
}
