using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Principal;

namespace CalnoRix.DS
{
    /// <summary>
    /// This class holds one cache of expanded groups keyed by SID. The cache lives until ClearCache
    /// is called.
    /// </summary>
    public class dsGroupExpanderCache
    {
        public delegate void dlgErrorOccured(string sError);
        private dlgErrorOccured m_evntErrorOccured;
        public event dlgErrorOccured evntErrorOccured
        {
            add
            {
                // This is a lock-free subscribe. If another thread changes the field between the
                // read and the CompareExchange, the exchange fails and the loop retries with the
                // new value.
                dlgErrorOccured oTempErrorOccured;
                do
                {
                    oTempErrorOccured = m_evntErrorOccured;
                } while (System.Threading.Interlocked.CompareExchange(ref m_evntErrorOccured,
                ((dlgErrorOccured)System.Delegate.Combine(oTempErrorOccured, value)), oTempErrorOccured) != oTempErrorOccured);
            }
            remove
            {
                // This is the lock-free counterpart for unsubscribe, with the same retry rule as
                // add.
                dlgErrorOccured oTempErrorOccured;
                do
                {
                    oTempErrorOccured = m_evntErrorOccured;
                } while (System.Threading.Interlocked.CompareExchange(ref m_evntErrorOccured,
                ((dlgErrorOccured)System.Delegate.Remove(oTempErrorOccured, value)),
                oTempErrorOccured) != oTempErrorOccured);
            }
        }
        public delegate void dlgNonCriticalErrorOccured(Exception exp);
        private dlgNonCriticalErrorOccured m_evntNonCriticalErrorOccured;
        public event dlgNonCriticalErrorOccured evntNonCriticalErrorOccured
        {
            add
            {
                // This uses the same retry loop as evntErrorOccured.
                dlgNonCriticalErrorOccured oTempErrorOccured;
                do
                {
                    oTempErrorOccured = m_evntNonCriticalErrorOccured;
                } while (System.Threading.Interlocked.CompareExchange(ref m_evntNonCriticalErrorOccured,
                ((dlgNonCriticalErrorOccured)System.Delegate.Combine(oTempErrorOccured,
                value)),
                oTempErrorOccured) != oTempErrorOccured);
            }
            remove
            {
                dlgNonCriticalErrorOccured oTempErrorOccured;
                do
                {
                    oTempErrorOccured = m_evntNonCriticalErrorOccured;
                } while (System.Threading.Interlocked.CompareExchange(ref m_evntNonCriticalErrorOccured,
                ((dlgNonCriticalErrorOccured)System.Delegate.Remove(oTempErrorOccured,
                value)), oTempErrorOccured) != oTempErrorOccured);
            }
        }

        private Dictionary<string, Dictionary<SecurityIdentifier, dsUnknownAccount>> m_oGroupCache = new Dictionary<string, Dictionary<SecurityIdentifier, dsUnknownAccount>>();

        /// <summary>
        /// Instances are created only from within this assembly.
        /// </summary>
        internal dsGroupExpanderCache()
        { }

        /// <summary>
        /// This method will expand the passed account if it is a group.
        /// No members will be returned if the group cannot be expanded.  Expanding primary local groups are not supported,
        /// specific USERS (accounts of type USER) in thise group can be expanded since they are file system USERS as well.
        /// NOTE => This method will only expand domain groups/local groups (if bExpandLocal == true) 
        /// </summary>
        /// <param name="oUKAccount">The account to expand. If it is a group it will be expanded.</param>
        /// <param name="bExapndIfLocal">If you wish to expand local non-primary local groups.</param>
        /// <param name="bExpandprimary">If you wish to expand domain groups as primary local groups (available only to USERS this account must also be of type USER)</param>
        /// <returns>A dictionary containasf all expanded accounts (if there is any)</returns>
        public Dictionary<SecurityIdentifier, dsUnknownAccount> ExpandGroup(dsUnknownAccount oUKAccount, bool bExapndIfLocal, bool bExpandprimary)
        {
            return ExpandGroupInternal(oUKAccount, bExapndIfLocal, bExpandprimary, false);
        }

        /// <summary>
        /// This method will expand the passed account if it is a group.
        /// No members will be returned if the group cannot be expanded.  Expanding primary local groups are not supported,
        /// specific USERS (accounts of type USER) in this group can be expanded since they are file system USERS as well.
        /// NOTE => This method will only expand domain groups/local groups (if bExpandLocal == true) 
        /// </summary>
        /// <param name="oUKAccount">The account to expand. If it is a group it will be expanded.</param>
        /// <param name="bExapndIfLocal">If you wish to expand local non-primary local groups.</param>
        /// <param name="bExpandprimary">If you wish to expand domain groups as primary local groups (available only to USERS this account must also be of type USER)</param>
        /// <param name="bShowSelf">If you wish to show the group itself in the result set as an existing member.</param>
        /// <returns>A dictionary containing all expanded accounts (if there is any)</returns>
        public Dictionary<SecurityIdentifier, dsUnknownAccount> ExpandGroup(dsUnknownAccount oUKAccount, bool bExapndIfLocal, bool bExpandprimary, bool bShowSelf)
        {
            return ExpandGroupInternal(oUKAccount, bExapndIfLocal, bExpandprimary, bShowSelf);
        }

        /// <summary>
        /// The order of checks is: null account, then cache, then domain groups, then local groups
        /// (only when bExpandLocal is set). Anything else goes to ExpandNullGroup, which caches an
        /// empty entry for the SID.
        /// </summary>
        private Dictionary<SecurityIdentifier, dsUnknownAccount> ExpandGroupInternal(dsUnknownAccount oUKAccount, bool bExpandLocal, bool bExpandprimary, bool bShowSelf)
        {
            try
            {
                if (oUKAccount == null)
                {
                    throw new Exception("A null account was passed to ExpandGroup.");
                }

                // Cache keys are lower-case SID strings. Every lookup and insert must build the
                // key the same way, or entries will be missed or added twice.
                if (m_oGroupCache.ContainsKey(oUKAccount.oSID.ToString().ToLower()))
                {
                    return m_oGroupCache[oUKAccount.oSID.ToString().ToLower()];
                }

                if (oUKAccount.bIsGroupOrAlias)
                {

                    // Domain groups are expanded whatever bExpandLocal is set to.
                    if (oUKAccount.bIsDomainMember)
                    {
                        return ExpandDomainGroup(oUKAccount, bExpandprimary, bShowSelf);
                    }

                    if (bExpandLocal)
                    {
                        return ExpandLocalNonPrimaryGroup(oUKAccount, bExpandprimary, bShowSelf);
                    }

                    return ExpandNullGroup(oUKAccount);
                }
                return ExpandNullGroup(oUKAccount);
            }
            catch (Exception ex)
            {
                // Any failure, including a null account, is rethrown with the account name and
                // both flags, and the original exception is kept as the inner exception.
                throw new Exception("An unexpected error occurred while trying to expand group " + (oUKAccount != null ? oUKAccount.sAccountName : string.Empty) + Environment.NewLine + "ExpandLocal: " + bExpandLocal.ToString() + Environment.NewLine + "Expand Primary: " + bExpandprimary.ToString(), ex);
            }
        }

        /// <summary>
        /// After clearing, the next call for any group queries the directory again.
        /// </summary>
        public void ClearCache()
        {
            m_oGroupCache.Clear();
        }

        /// <summary>
        /// Will try to enumerate all members of the passed group and return a dictionary in case anyone of the group members is a group too,
        /// he will be expanded as well.
        /// </summary>
        /// <param name="oUKAccount">An existing group account that is not stored in the global group cache (m_oGroupCache).</param>
        /// <param name="bExpandprimary">If you wish to expand domain groups as primary local groups (available only to USERS in this account, specific USER accounts will be expanded)</param>
        /// <param name="bShowSelf">If you wish to show the group itself in the result set as an existing member.</param>
        /// <returns>A dictionary of all the group accounts</returns>
        private Dictionary<SecurityIdentifier, dsUnknownAccount> ExpandDomainGroup(dsUnknownAccount oUKAccount, bool bExpandprimary, bool bShowSelf)
        {
            if (!m_oGroupCache.ContainsKey(oUKAccount.oSID.ToString().ToLower()))
            {
                dsGroup oDomainGroup = oUKAccount.ToGroup();
                // This is subscribed on each new dsGroup so that its non-critical problems reach
                // this class's subscribers.
                oDomainGroup.evntNonCriticalErrorEvent += OnDSNonCriticalError;
                // The whole domain expansion runs before the entry is cached. GetMembers reports
                // its non-critical problems through OnDSNonCriticalError.
                m_oGroupCache.Add(oUKAccount.oSID.ToString().ToLower(), oDomainGroup.GetMembers(bExpandprimary, true, false, bShowSelf));
            }
            return m_oGroupCache[oUKAccount.oSID.ToString().ToLower()];
        }

        private void OnDSNonCriticalError(Exception exp)
        {
            // Unsupported objects go to evntNonCriticalErrorOccured as the exception itself. Every
            // other exception goes to evntErrorOccured as formatted text. If the matching event
            // has no subscriber, the problem is dropped.
            if (exp is dsUnknownAccount.UnsupportedObjectFoundException)
            {
                if (m_evntNonCriticalErrorOccured != null)
                {
                    m_evntNonCriticalErrorOccured(exp);
                }
            }
            else if (m_evntErrorOccured != null)
            {
                string sError = String.Format("A non critical error occurred while expanding domain group.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(exp));
                m_evntErrorOccured(sError);
            }
        }

        /// <summary>
        /// Will try to enumerate all members of the passed group and return a dictionary in case anyone of the group members is a group too,
        /// he will be expanded as well.
        /// </summary>
        /// <param name="oGroupAccount">An existing group account that is not stored in the global group cache (m_oGroupCache).</param>
        /// <param name="bExpandprimary">If you wish to expand domain groups as primary local groups (available only to USERS)</param>
        /// <param name="bShowSelf">If you wish to show the group itself in the result set as an existing member.</param>
        /// <returns>A dictionary of all the group accounts</returns>
        private Dictionary<SecurityIdentifier, dsUnknownAccount> ExpandLocalNonPrimaryGroup(dsUnknownAccount oGroupAccount, bool bExpandprimary, bool bShowSelf)
        {
            if (m_oGroupCache.ContainsKey(oGroupAccount.oSID.ToString().ToLower()))
            {
                return m_oGroupCache[oGroupAccount.oSID.ToString().ToLower()];
            }

            // The account's WinNT ADsPath is used to bind, and its "Members" method is invoked
            // through IADsMembers.
            DirectoryEntry de = new DirectoryEntry(oGroupAccount.sIADSConnectionString);

            Dictionary<SecurityIdentifier, dsUnknownAccount> dRet = new Dictionary<SecurityIdentifier, dsUnknownAccount>();

            string sGroupSIDString = oGroupAccount.oSID.ToString().ToLower();
            // The dictionary is cached before members are enumerated, and then filled in place. A
            // nested group that leads back to this group hits the cache and gets this partly
            // filled dictionary, so the recursion does not loop forever.
            m_oGroupCache.Add(sGroupSIDString, dRet);

            // Each member is handled in its own try block. If one member cannot be resolved, the
            // error is reported to evntErrorOccured and the loop moves on to the next member, so
            // the result may be partial.
            foreach (object o in (de.Invoke("Members") as ActiveDs.IADsMembers))
            {
                try
                {
                    dsUnknownAccount currentMemberAccount = dsUnknownAccount.GetAccountByADsPathWinNT((o as ActiveDs.IADs).ADsPath);

                    SecurityIdentifier oMemberSID = currentMemberAccount.oSID;

                    if (currentMemberAccount.bIsGroupOrAlias)
                    {
                        Dictionary<SecurityIdentifier, dsUnknownAccount> dMemberMembers;
                        if (currentMemberAccount.bIsDomainMember)
                        {
                            // Domain groups found inside a local group are expanded through the
                            // domain path, so they share the same cache.
                            dMemberMembers = ExpandDomainGroup(currentMemberAccount, bExpandprimary, bShowSelf);
                        }
                        else
                        {
                            dMemberMembers = ExpandLocalNonPrimaryGroup(currentMemberAccount, bExpandprimary, bShowSelf);
                        }

                        // Members of a nested group are merged before the nested group itself.
                        // When a SID is already present, the first entry stays and the later one
                        // is skipped.
                        foreach (SecurityIdentifier sidInDictionary in dMemberMembers.Keys)
                        {
                            if (!dRet.ContainsKey(sidInDictionary))
                            {
                                dRet.Add(sidInDictionary, dMemberMembers[sidInDictionary]);
                            }
                        }
                    }
                    // The nested group account is listed as a member too, not only its expanded
                    // members.
                    if (!dRet.ContainsKey(oMemberSID))
                    {
                        dRet.Add(oMemberSID, currentMemberAccount);
                    }
                }
                catch (Exception ex)
                {
                    if (m_evntErrorOccured != null)
                    {
                        m_evntErrorOccured("An error occurred while trying to expand group '" + oGroupAccount.sLogonName + "'.\n" + CalnoRix.General.sxDebug.GetRecursiveException(ex));
                    }
                }
            }
            // This is the same object as dRet, so the cache entry holds every member added above.
            return m_oGroupCache[oGroupAccount.oSID.ToString().ToLower()];
        }

        /// <summary>
        /// An empty dictionary is cached under the SID, so later calls for this account return that
        /// empty dictionary from the cache.
        /// </summary>
        private Dictionary<SecurityIdentifier, dsUnknownAccount> ExpandNullGroup(dsUnknownAccount oUKAccount)
        {
            m_oGroupCache.Add(oUKAccount.oSID.ToString().ToLower(), new Dictionary<SecurityIdentifier, dsUnknownAccount>());
            return null;
        }
    }
}
