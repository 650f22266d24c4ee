/*
 * Caches dsUnknownAccount objects under lowercased keys, so repeated lookups by name, authority
 * and name, SID, or directory entry can return an existing instance. Each GetAccount overload
 * checks its own key first. On a miss it builds a new account and hands it to
 * addUnkownAccountToCache, which checks again under a lock by the account's logon name and SID
 * string before adding it.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.DirectoryServices;

namespace CalnoRix.DS.Cache
{
    public class dsUnkownAccountsCache
    {
        /// <summary>
        /// Entries are stored under the lowercased logon name and, for accounts that are not built
        /// in, also under the lowercased SID string.
        /// </summary>
        private Dictionary<string, dsUnknownAccount> m_dicUnkownAccountsCache = new Dictionary<string, dsUnknownAccount>();

        internal dsUnkownAccountsCache()
        {

        }

        public dsUnknownAccount GetAccount(string sAccountName)
        {
            if (String.IsNullOrEmpty(sAccountName))
                throw new Exception("An attempt to retrieve an Unknown account from cache using empty string.");

            // The name is lowercased to match the lowercased keys the cache stores.
            if (m_dicUnkownAccountsCache.ContainsKey(sAccountName.ToLower()))
                return m_dicUnkownAccountsCache[sAccountName.ToLower()];
            else
                return addUnkownAccountToCache(sAccountName);
        }

        public dsUnknownAccount GetAccount(string sAuthority, string sAccountName)
        {
            if (String.IsNullOrEmpty(sAccountName))
                throw new Exception("An attempt to retrieve an Unknown account from cache using empty string as Account Name.");

            // An empty authority falls back to the name-only lookup.
            if (String.IsNullOrEmpty(sAuthority))
                return GetAccount(sAccountName);

            string sAccountFullName = sAuthority.ToLower() + "\\" + sAccountName.ToLower();

            if (m_dicUnkownAccountsCache.ContainsKey(sAccountFullName))
                return m_dicUnkownAccountsCache[sAccountFullName];
            else
                return addUnkownAccountToCache(sAccountFullName);
        }

        /// <summary>
        /// paramsResolveORder is used only when the account is not cached yet. A cached entry is
        /// returned as it is.
        /// </summary>
        public dsUnknownAccount GetAccount(SecurityIdentifier oSID, params string[] paramsResolveORder)
        {
            if (oSID == null)
                throw new Exception("An attempt to retrieve an Unknown account from cache using null SID.");

            string sSID = oSID.ToString().ToLower();

            if (m_dicUnkownAccountsCache.ContainsKey(sSID))
                return m_dicUnkownAccountsCache[sSID];
            else
                return addUnkownAccountToCache(new dsUnknownAccount(oSID, paramsResolveORder));
        }

        public dsUnknownAccount GetAccount(SecurityIdentifier oSID)
        {
            if (oSID == null)
                throw new Exception("An attempt to retrieve an Unknown account from cache using null SID.");

            string sSID = oSID.ToString().ToLower();

            if (m_dicUnkownAccountsCache.ContainsKey(sSID))
                return m_dicUnkownAccountsCache[sSID];
            else
                return addUnkownAccountToCache(oSID);
        }

        public dsUnknownAccount GetAccount(string sAthority, SecurityIdentifier oSID)
        {
            if (oSID == null)
                throw new Exception("An attempt to retrieve an Unknown account from cache using null SID.");

            // An empty authority falls back to the SID-only overload. Otherwise the authority is
            // used only when building a new account.
            if (String.IsNullOrEmpty(sAthority))
                return GetAccount(oSID);

            string sSID = oSID.ToString().ToLower();

            if (m_dicUnkownAccountsCache.ContainsKey(sSID))
                return m_dicUnkownAccountsCache[sSID];
            else
                return addUnkownAccountToCache(oSID, sAthority);
        }

        public dsUnknownAccount GetAccount(DirectoryEntry oDE)
        {
            if (oDE == null)
                throw new Exception("An attempt to retrieve an Unknown account from cache using null Directory Entry.");

            // Keyed by the lowercased ADsPath of the entry.
            if (m_dicUnkownAccountsCache.ContainsKey(oDE.Path.ToLower()))
                return m_dicUnkownAccountsCache[oDE.Path.ToLower()];
            else
                return addUnkownAccountToCache(oDE);
        }

        private dsUnknownAccount addUnkownAccountToCache(dsUnknownAccount oNewUnknownAccount)
        {
            try
            {
                // Locks on the instance, so two callers adding the same account end up sharing one
                // entry.
                lock (this)
                {
                    string sShortSID = oNewUnknownAccount.sLogonName.ToLower();
                    string sSIDString;

                    // Rechecks both keys under the lock. An account already cached under either
                    // its logon name or its SID is returned instead of the new one.
                    if (m_dicUnkownAccountsCache.ContainsKey(sShortSID))
                        return m_dicUnkownAccountsCache[sShortSID];

                    sSIDString = oNewUnknownAccount.oSID.ToString().ToLower();

                    if (m_dicUnkownAccountsCache.ContainsKey(sSIDString))
                        return m_dicUnkownAccountsCache[sSIDString];

                    m_dicUnkownAccountsCache.Add(sShortSID, oNewUnknownAccount);

                    // Built-in accounts are stored under the logon name only, not under their SID
                    // string.
                    if(!oNewUnknownAccount.bIsBuiltIn)
                        m_dicUnkownAccountsCache.Add(sSIDString, oNewUnknownAccount);

                    // The returned entry is the one just added, the same instance as
                    // oNewUnknownAccount.
                    return m_dicUnkownAccountsCache[sShortSID];
                }
            }
            catch (Exception e)
            {
                // Any failure while adding is rethrown, wrapped with the account's ToString text.
                throw new Exception("An unexpected error occurred while Adding Unknown Account '" + oNewUnknownAccount.ToString() + "' to Cache.", e);
            }
        }

        private dsUnknownAccount addUnkownAccountToCache(string sAuthority, string sName)
        {
            return addUnkownAccountToCache(new dsUnknownAccount(sAuthority, sName));
        }

        private dsUnknownAccount addUnkownAccountToCache(string sName)
        {
            return addUnkownAccountToCache(new dsUnknownAccount(sName));
        }

        private dsUnknownAccount addUnkownAccountToCache(SecurityIdentifier oSID)
        {
            return addUnkownAccountToCache(new dsUnknownAccount(oSID));
        }

        private dsUnknownAccount addUnkownAccountToCache(SecurityIdentifier oSID, string sAuthority)
        {
            return addUnkownAccountToCache(new dsUnknownAccount(sAuthority, oSID));
        }

        private dsUnknownAccount addUnkownAccountToCache(DirectoryEntry oDE)
        {
            return addUnkownAccountToCache(new dsUnknownAccount(oDE));
        }

        /// <summary>
        /// Empties every entry, so the next lookups build new dsUnknownAccount instances.
        /// </summary>
        public void ClearCache()
        {
            m_dicUnkownAccountsCache.Clear();
        }

    }

}
