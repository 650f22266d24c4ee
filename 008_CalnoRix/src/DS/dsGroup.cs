/*
 * Represents an Active Directory group and reads, changes and checks its membership through the
 * group's DirectoryEntry. Direct members come back as lowercased distinguished names, read in
 * ranged chunks. GetMembers turns each of those DNs into a cached dsUnknownAccount keyed by SID.
 * It can follow nested groups, resolve foreign security principals and add users whose primary
 * group is this one. AddMember, RemoveMember and both SetMembership overloads change the "member"
 * attribute, and only CommitChanges writes those changes to the directory. Add and remove outcomes
 * are reported through the events declared below, and problems with a single member go through
 * FireNonCriticalErrorEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.DirectoryServices;
using System.Security.Principal;
using ActiveDs;
using libSecureStream;
using CalnoRix.DS.Cache;


namespace CalnoRix.DS
{
    public class dsGroup: dsSecurableObject
    {
        #region events
        /// <summary>
        /// Raised after a member is removed. If the commit was deferred, the change is staged on
        /// the entry at that point and not yet written.
        /// </summary>
        public event dlgUserRemovedOrAddedToGroup evntUserRemovedFromGroup;
        public event dlgUserRemovedOrAddedToGroup evntUserAdded2Group;
        /// <summary>
        /// When a handler is attached, a failed remove is passed to it and RemoveMember returns
        /// false instead of throwing.
        /// </summary>
        public event dlgUserRemovedOrAddedToGroupFailure evntUserRemovedFromGroupFailure;
        /// <summary>
        /// When a handler is attached, a failed add is passed to it and AddMember returns false
        /// instead of throwing.
        /// </summary>
        public event dlgUserRemovedOrAddedToGroupFailure evntUserAdded2GroupFailure;

        /// <summary>
        /// Handler signature for a successful add or remove. It receives the account and the group
        /// that was changed.
        /// </summary>
        public delegate void dlgUserRemovedOrAddedToGroup(dsBaseObject oAccount, dsGroup oGroup);
        /// <summary>
        /// Same as the success handler, plus the exception that stopped the add or remove.
        /// </summary>
        public delegate void dlgUserRemovedOrAddedToGroupFailure(dsBaseObject oAccount, dsGroup oGroup, Exception exp);
        #endregion

        /// <summary>
        /// Cached RID text, the part of the group SID after the domain SID. The sGroupRID getter
        /// fills it on first use.
        /// </summary>
        private string _sGroupRID;
        /// <summary>
        /// Written on each read of eGroupType, which always reloads the value from groupType.
        /// </summary>
        private ADS_GROUP_TYPE_ENUM _eGroupType;

        #region constructors
        /// <summary>
        /// Binds through an account that is resolved by domain and name. The group kind passed to
        /// the base is always e_ADType.Group.
        /// </summary>
        public dsGroup(dsDomain oDom, string sGroup)
            :
            base(
                e_ADType.Group,
                new dsUnknownAccount(oDom, sGroup)
                )
        {

        }

        /// <summary>
        /// Wraps an entry the caller has already bound to.
        /// </summary>
        public dsGroup(DirectoryEntry oDE)
            :
            base(
                 e_ADType.Group,
                oDE
                )
        {

        }

        /// <summary>
        /// Binds by the group's SID.
        /// </summary>
        public dsGroup(SecurityIdentifier oGroupSID)
            :
            base(
                 e_ADType.Group,
                 new dsUnknownAccount(oGroupSID)
                )
        {
        }

        /// <summary>
        /// Binds by the group name alone, with no domain given.
        /// </summary>
        public dsGroup(string sGroupName)
            :
            base(e_ADType.Group,
                new dsUnknownAccount(sGroupName)
                )
        {
        }
        #endregion

        /// <summary>
        /// Exact, case-sensitive linear search. A null array counts as not found.
        /// </summary>
        private bool isAvailable(string sVal, ref string[] arrMembership)
        {
            if (arrMembership == null)
            {
                return false;
            }
            foreach (string sMem in arrMembership)
            {
                if (sMem == sVal)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on the sSID string, so two different dsUser instances for the same account count
        /// as equal.
        /// </summary>
        private bool isAvailable(dsUser oUsr, dsUser[] arrMembers)
        {
            foreach (dsUser oMem in arrMembers)
            {
                if (oMem.sSID == oUsr.sSID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads this group's own entry. It returns direct members only, without primary-group
        /// members or nested expansion.
        /// </summary>
        public List<string> GetDirectMembers()
        {
            return GetDirectMembers(this.oDE);
        }

        /// <summary>
        /// Returns the member DNs in lowercase so that callers such as IsMember can compare them
        /// without regard to case. Any failure is wrapped in one outer exception, and the searcher
        /// is disposed on every path.
        /// </summary>
        public static List<string> GetDirectMembers(DirectoryEntry oDE)
        {
            DirectorySearcher oDS = null;

            try
            {
                List<string> lstMembers = new List<string>();

                // A group with no member does not have the "member" property.
                // So we avoid querying groups not having any member.
                if (oDE.Properties["member"].Count == 0)
                {
                    return lstMembers;
                }

               
                /*
                 * Normally, most group objects have no more than 1000 members
                 * In some environments, this "member" property could be more than 1000 members, and hence can not be 
                 * retrieved as a whole through ldap.
                 * 
                 * Care must be taken as of the AD doaument at:
                 * https://msdn.microsoft.com/en-us/library/aa746475(v=vs.85).aspx
                 * 
                 * The stategy is to use range method to retrive the whole "member" property.
                 * There is a server MaxValRange parameter, hard coded by default to 1500.  If needed we can increase this range through
                 * ldapAdminPolicy registry key: MaxValRange(REG_DWORD)
                 */

                oDS = new DirectorySearcher(oDE);
                // The searcher is rooted at the group entry itself, so this catch-all filter
                // matches that one object. FindOne returns it with the requested range attribute.
                oDS.Filter = "(objectClass=*)";

                // Block size per request. The first window is 0-999, the next is 1000-1999, and so
                // on.
                uint iStartRange = 1000;
                uint iLowRange = 0, iHighRange;
                iHighRange = iLowRange + (iStartRange - 1);

                bool bIsLastRun = false, bIsLastRunCompleted = false;

                do
                {
                    string sQuery;
                    // Until the final block, ask for a closed window. After that, ask for an
                    // open-ended one from the same lower bound.
                    if (bIsLastRun == false)
                    {
                        sQuery = string.Format("member;range={0}-{1}", iLowRange, iHighRange);
                    }
                    else
                    {
                        sQuery = string.Format("member;range={0}-*", iLowRange);
                    }

                    // Each pass loads only the one ranged attribute that this pass asks for.
                    oDS.PropertiesToLoad.Clear();
                    int iRes = oDS.PropertiesToLoad.Add(sQuery);

                    SearchResult oRes = oDS.FindOne();

                    // The result only has the attribute under the exact requested name while more
                    // values remain. Example with 2500 members: 0-999 and 1000-1999 match,
                    // 2000-2999 does not, so the low bound stays at 2000 and the next pass asks
                    // for 2000-* and gets the last 500.
                    if (oRes.Properties.Contains(sQuery) == true)
                    {
                        foreach (object oMember in oRes.Properties[sQuery])
                        {
                            lstMembers.Add(Convert.ToString(oMember).ToLower());
                        }

                        if (bIsLastRun == true)
                        {
                            // The open-ended pass has returned its values, which ends the loop.
                            bIsLastRunCompleted = true;
                        }
                    }
                    else
                    {
                        bIsLastRun = true;
                    }

                    // The window moves only while closed ranges are still matching. After a miss,
                    // the low bound stays put so the open-ended query starts where the data stops.
                    if (bIsLastRun == false)
                    {
                        iLowRange = iHighRange + 1;
                        iHighRange = iLowRange + (iStartRange - 1);
                    }

                } while (bIsLastRunCompleted == false);

                return lstMembers;
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while getting members DN List.", exp);
            }
            finally
            {
                if (oDS != null)
                {
                    oDS.Dispose();
                }
            }
        }

        /// <summary>
        /// Finds users whose primaryGroupID equals this group's RID. Such users do not appear in
        /// the group's "member" attribute, so they need a separate domain-wide search.
        /// </summary>
        private List<string> getPrimaryMembersPathes()
        {
            List<string> lstRes = new List<string>();

            DirectorySearcher oDS = null;
            SearchResultCollection oResults = null;
            try
            {
                // Domain-local groups get an empty list without any search.
                if (bIsDomainLocal)
                {
                    return lstRes;
                }

                if (sGroupRID == null)
                {
                    throw new Exception("Group's RID can not be retrieved.");
                }
                // The RID is numeric SID text, so it is placed directly into the filter. The match
                // is limited to person users.
                string sFilter = "(&(objectclass=user)(objectcategory=person)(primarygroupid=" + sGroupRID + "))";
                string[] arrPropToLoad = { "primarygroupid" };
                oDS = new DirectorySearcher(this.oDom.oDE, sFilter, arrPropToLoad, SearchScope.Subtree);
                // A nonzero page size makes the searcher page the results, so a result set larger
                // than one server page is still fully returned.
                oDS.PageSize = 100;

                oResults = oDS.FindAll();
                if ((oResults != null) && (oResults.Count > 0))
                {
                    foreach (SearchResult oRes in oResults)
                    {
                        // Returns full ADsPaths, not DNs. GetMembers binds to them directly
                        // without adding a prefix.
                        lstRes.Add(oRes.Path);
                    }
                }

                return lstRes;
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while retrieving Primary Group Members for '" + sSAMAccountName + "'", exp);
            }
            finally
            {
                if (oResults != null)
                {
                    oResults.Dispose();
                }

                if (oDS != null)
                {
                    oDS.Dispose();
                }
            }
        }

        #region properties
        
        /// <summary>
        /// groupType is a bit field. Each of these flags tests whether its bit is set, and it reads
        /// the attribute again on every call.
        /// </summary>
        public bool bIsGlobal
        {
            get
            {
                return ((eGroupType & ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_GLOBAL_GROUP) == ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_GLOBAL_GROUP);
            }
        }

        /// <summary>
        /// Separate from scope: a group can be global and also have the security bit set.
        /// </summary>
        public bool bIsSecurityGroup
        {
            get
            {
                return ((eGroupType & ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_SECURITY_ENABLED) == ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_SECURITY_ENABLED);
            }
        }

        /// <summary>
        /// bIsDomainLocal decides whether getPrimaryMembersPathes searches at all.
        /// </summary>
        public bool bIsDomainLocal
        {
            get
            {
                return ((eGroupType & ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP) == ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP);
            }
        }

        public bool bIsUniversal
        {
            get
            {
                return ((eGroupType & ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_UNIVERSAL_GROUP) == ADS_GROUP_TYPE_ENUM.ADS_GROUP_TYPE_UNIVERSAL_GROUP);
            }
        }

        /// <summary>
        /// Takes the RID from the SID string by cutting off the domain SID and the hyphen after it.
        /// Example: domain "S-1-5-21-1-2-3" and group "S-1-5-21-1-2-3-1105" give "1105".
        /// </summary>
        public string sGroupRID
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(_sGroupRID))
                    {
                        string sDomSID = oDom.oSID.ToString();
                        if ((sDomSID == null) || (sSID == null))
                        {
                            throw new Exception("Error retrieving group's RID for " + ToString() + ". Either Domain SID or Group's SID is null.");
                        }

                        // A group SID no longer than the domain SID has no RID to take, for
                        // example a SID from a different authority.
                        if (sDomSID.Length >= sSID.Length)
                        {
                            throw new Exception("Error retrieving group's RID for " + ToString() + ". Group object does not have a RID. Short SID is detected.");
                        }

                        // The +1 skips the hyphen that separates the domain part from the RID.
                        _sGroupRID = sSID.Substring(sDomSID.Length + 1);
                    }

                    return _sGroupRID;
                }
                catch (Exception exp)
                {
                    // Errors raised above are wrapped again, so callers see this message as the
                    // outer one.
                    throw new Exception("An unexpected error occurred while retrieving group's RID. Group: '" + ToString() + "'.", exp);
                }
            }
        }

        /// <summary>
        /// Reads the mail attribute as text. Writes go through SetProperty, so whether they reach
        /// the directory depends on that method's commit handling.
        /// </summary>
        public string MailAddress
        {
            get
            {
                return Convert.ToString(GetADProp("mail"));
            }
            set
            {
                SetProperty("mail", value);
            }
        }

        public ADS_GROUP_TYPE_ENUM eGroupType
        {
            get
            {
                try
                {
                    // Casts the raw groupType value to the flag enum. A missing attribute or a
                    // value of the wrong type ends up in the wrapped exception.
                    _eGroupType = (ADS_GROUP_TYPE_ENUM)oDE.Properties["groupType"].Value;

                    return _eGroupType;
                }
                catch (Exception exp)
                {
                    throw new Exception("An error occurred while trying to retrieve group type for '" + ToString() + "'.", exp);
                }
            }
        }

        #endregion

        #region members methods
        /// <summary>
        /// Group entries themselves are requested by default, and the group being queried is not
        /// added to the result.
        /// </summary>
        public Dictionary<SecurityIdentifier, dsUnknownAccount> GetMembers(bool bIncludePrimary, bool bRecursive)
        {
            Dictionary<SecurityIdentifier, dsUnknownAccount> dictMembers = new Dictionary<SecurityIdentifier, dsUnknownAccount>();
            GetMembers(bIncludePrimary, bRecursive, ref dictMembers, false, true);
            return dictMembers;
        }

        public Dictionary<SecurityIdentifier, dsUnknownAccount> GetMembers(bool bIncludePrimary, bool bRecursive, bool bIncludeGroupObjects)
        {
            Dictionary<SecurityIdentifier, dsUnknownAccount> dictMembers = new Dictionary<SecurityIdentifier, dsUnknownAccount>();
            GetMembers(bIncludePrimary, bRecursive, ref dictMembers, false, bIncludeGroupObjects);
            return dictMembers;
        }

        /// <summary>
        /// With bShowSelf, the queried group itself is added as the first entry.
        /// </summary>
        public Dictionary<SecurityIdentifier, dsUnknownAccount> GetMembers(bool bIncludePrimary, bool bRecursive, bool bIncludeGroupObjects, bool bShowSelf)
        {
            Dictionary<SecurityIdentifier, dsUnknownAccount> dictMembers = new Dictionary<SecurityIdentifier, dsUnknownAccount>();
            GetMembers(bIncludePrimary, bRecursive, ref dictMembers, bShowSelf, bIncludeGroupObjects);
            return dictMembers;
        }

        /// <summary>
        /// Shared worker. The dictionary is passed through the whole recursion and collects every
        /// member found, keyed by SID.
        /// </summary>
        private void GetMembers(bool bIncludePrimary, bool bRecursive, ref Dictionary<SecurityIdentifier, dsUnknownAccount> dictMembers, bool bShowSelf, bool bIncludeGroupObjects)
        {
            try
            {
                List<string> lstMemberDNPathes;

                // The DN list is read before the visited check below, so a group that is already
                // in the dictionary still costs one directory read.
                lstMemberDNPathes = GetDirectMembers();

                // Recursive calls pass bShowSelf true, so every expanded nested group is added to
                // the dictionary. Reaching it again ends here, which stops nesting cycles from
                // recursing without end.
                if (dictMembers.ContainsKey(oSID))
                {
                    return;
                }

                if (bShowSelf == true)
                {
                    dictMembers.Add(oSID, oUnknownAccount);
                }

                foreach (string sDN in lstMemberDNPathes)
                {
                    try
                    {
                        // note that path string comes with '/' already escaped.
                        DirectoryEntry oMemberDE = new DirectoryEntry(oDom.sDomainLDAPPrefix + sDN.Replace("/", "\\/"));

                        // Goes through the shared cache, so the same account is reused across
                        // calls.
                        dsUnknownAccount oMember = dsCache.UnkownAccountsCache.GetAccount(oMemberDE);
                        
                        switch (oMemberDE.SchemaClassName.ToLower())
                        {
                                // If the member is a group object, recursively expand if flagged.
                            case "group":
                                if (bRecursive == true)
                                {
                                    // Expansion adds the nested group itself (bShowSelf true) and
                                    // then its members to the same dictionary.
                                    oMember.ToGroup().GetMembers(bIncludePrimary, bRecursive, ref dictMembers, true, bIncludeGroupObjects);
                                }
                            break;

                            // If the member is a foreign security principle, resolve to either a windows group or a user object.
                            case "foreignsecurityprincipal":
                                // The cn of a foreign security principal holds the SID string of
                                // the outside account. That SID is resolved to the real object.
                                dsUnknownAccount oResolvedMember = new dsUnknownAccount(new SecurityIdentifier(Convert.ToString(oMemberDE.Properties["cn"].Value)));
                                if (dictMembers.ContainsKey(oResolvedMember.oSID) == true)
                                {
                                    break;
                                }

                                // For an outside group, its members are gathered into a new
                                // dictionary from the two-flag overload, and only SIDs not yet
                                // present are copied over.
                                if (oResolvedMember.oDE.SchemaClassName.ToLower() == "group")
                                {
                                    // note this is a recursive call.
                                    foreach (KeyValuePair<SecurityIdentifier, dsUnknownAccount> kvp in oResolvedMember.ToGroup().GetMembers(bIncludePrimary, bRecursive))
                                    {
                                        if (dictMembers.ContainsKey(kvp.Key) == false)
                                        {
                                            dictMembers.Add(kvp.Key, kvp.Value);
                                        }
                                    }
                                }

                                // The resolved outside account is added after its members.
                                dictMembers.Add(oResolvedMember.oSID, oResolvedMember);
                            break;

                            // dealt with as a regular dsBaseObject
                            default:
                                // Users, computers and other non-group members are added once,
                                // keyed by SID.
                                if (dictMembers.ContainsKey(oMember.oSID) == false)
                                {
                                    dictMembers.Add(oMember.oSID, oMember);
                                }
                            break;
                        }                       
                    }
                    catch (Exception exp)
                    {
                        // A failure on one member is reported and skipped, so the remaining
                        // members are still collected. Unsupported objects are passed on as they
                        // are, and other errors are wrapped with the group name.
                        if(exp is dsUnknownAccount.UnsupportedObjectFoundException)
                        {
                            FireNonCriticalErrorEvent(exp);
                        }
                        else
                        {
                            FireNonCriticalErrorEvent(new Exception("An error occurred while retrieving members of '" + ToString() + "'.", exp));
                        }                       
                    }
                }

                // Primary-group members are added last, and only when their SIDs are not already
                // present.
                if (bIncludePrimary == true)
                {
                    List<string> lstPrmGroupMembers = getPrimaryMembersPathes();
                    foreach (string sPath in lstPrmGroupMembers)
                    {
                        DirectoryEntry oMemDE = new DirectoryEntry(sPath);
                        dsUnknownAccount oMem = dsCache.UnkownAccountsCache.GetAccount(oMemDE);

                        if (dictMembers.ContainsKey(oMem.oSID) == false)
                        {
                            dictMembers.Add(oMem.oSID, oMem);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while getting members for group '" + sSAMAccountName + "'.", exp);
            }
        }

        /// <summary>
        /// In the same domain the member is stored by DN. Across domains it is stored as
        /// &lt;SID=...&gt;, which the directory stores as a foreign security principal. The
        /// "member" change is only staged until CommitChanges runs.
        /// </summary>
        public bool AddMember(dsBaseObject oAccount, bool bCommitImmediatly)
        {
            try
            {
                string sGDomFQDN = dsDomain.GetDomainFQDNFromPath(oDE.Path);
                string sMDomFQDN = dsDomain.GetDomainFQDNFromPath(oAccount.oDE.Path);

                string sMemberDNPath = "";
                // Domains are compared by FQDN taken from the two entry paths, ignoring case.
                if (string.Compare(sGDomFQDN, sMDomFQDN, true) == 0)
                {
                    sMemberDNPath = oAccount.oDE.Properties["distinguishedName"].Value.ToString();
                }
                else
                {
                    // The cross-domain form needs a SID, and only securable objects expose one.
                    if ((oAccount is dsSecurableObject) == false)
                    {
                        throw new Exception("Account " + oAccount.ToString() + " is not securable object and cannot be added as foreign security principle.");
                    }

                    sMemberDNPath = string.Format("<SID={0}>", ((dsSecurableObject)oAccount).oSID.ToString());
                }

                int iAddResult = oDE.Properties["member"].Add(sMemberDNPath);
                if (bCommitImmediatly == true)
                {
                    oDE.CommitChanges();
                }

                // The success event fires even when the commit is deferred.
                if (evntUserAdded2Group != null)
                {
                    evntUserAdded2Group(oAccount, this);
                }

                return true;
            }
            catch (Exception exp)
            {
                // A directory error saying the member already exists counts as success, and no
                // success event is raised for it. The check matches on message text.
                if (exp.Message.Contains("The object already exists") == true)
                {
                    return true;
                }

                // With a failure handler attached, the error is handed to it and false is
                // returned. Without one, the error is rethrown wrapped.
                if (evntUserAdded2GroupFailure != null)
                {
                    evntUserAdded2GroupFailure(oAccount, this, exp);
                    return false;
                }
                else
                {
                    throw new Exception("An error occurred while adding '" + oAccount.ToString() + "' to '" + ToString() + "'.", exp);
                }
            }
        }

        /// <summary>
        /// Removes by the account's own DN. With the commit deferred, the caller has to call
        /// CommitChanges later.
        /// </summary>
        public bool RemoveMember(dsBaseObject oAccount, bool bCommitImmediatly)
        {
            try
            {
                oDE.Properties["member"].Remove(oAccount.oDE.Properties["distinguishedName"].Value.ToString());
                if (bCommitImmediatly == true)
                {
                    oDE.CommitChanges();
                }

                if (evntUserRemovedFromGroup != null)
                {
                    evntUserRemovedFromGroup(oAccount, this);
                }

                return true;
            }
            catch (Exception exp)
            {
                // Same handler-or-throw rule as AddMember.
                if (evntUserRemovedFromGroupFailure != null)
                {
                    evntUserRemovedFromGroupFailure(oAccount, this, exp);
                    return false;
                }

                throw new Exception("Unable to remove " + oAccount.ToString() + " from group " + ToString(), exp);
            }
        }

        /// <summary>
        /// Direct membership only. The DN is lowercased to match the lowercased list from
        /// GetDirectMembers.
        /// </summary>
        public bool IsMember(dsBaseObject oAccount)
        {
            try
            {
                List<string> lstMembers = GetDirectMembers();
                string sMemDN = oAccount.oDE.Properties["distinguishedName"].Value.ToString().ToLower();
                return lstMembers.Contains(sMemDN);
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while checking if '" + oAccount.ToString() + "' is member of '" + ToString() + "'.", exp);
            }
        }

        /// <summary>
        /// Includes primary-group members and nested groups, and matches by SID.
        /// </summary>
        public bool IsMemberRecourse(dsAuthenticatableAccount oAccount)
        {
            return GetMembers(true, true).ContainsKey(oAccount.oSID);
        }
        #endregion

        #region static methods
        /// <summary>
        /// Returns false both when nothing matches and when the search fails. Only sError tells the
        /// two cases apart.
        /// </summary>
        public static bool Exists(DirectoryEntry oContainer, string sGroupName, SearchScope oSearchScope, out string sError)
        {
            sError = null;

            try
            {
                string sEscapedName = EscapeLdapFilterValue(sGroupName);
                // Matches on sAMAccountName or on name. The escaped value keeps characters in the
                // name from changing the filter's structure.
                string sGroupFilter = "(&(objectclass=group)(|(samaccountname=" + sEscapedName + ")(name=" + sEscapedName + ")))";
                DirectorySearcher oDS = SecureDirectory.CreateDirectorySearcher(oContainer, sGroupFilter);
                oDS.SearchScope = oSearchScope;

                // Any match counts, so several groups sharing the name still give true.
                bool bExists = oDS.FindAll().Count > 0;
                oDS.Dispose();

                return bExists;
            }
            catch (Exception exp)
            {
                sError = "Error verfing group existence.\n" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Escapes LDAP filter special characters as a backslash plus two hex digits. Example:
        /// "a*(b)" becomes "a\2a\28b\29". Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                return sValue;
            }

            StringBuilder sbEscaped = new StringBuilder();
            foreach (char cChar in sValue)
            {
                switch (cChar)
                {
                    case '\\':
                        sbEscaped.Append("\\5c");
                        break;
                    case '*':
                        sbEscaped.Append("\\2a");
                        break;
                    case '(':
                        sbEscaped.Append("\\28");
                        break;
                    case ')':
                        sbEscaped.Append("\\29");
                        break;
                    case '\0':
                        sbEscaped.Append("\\00");
                        break;
                    default:
                        sbEscaped.Append(cChar);
                        break;
                }
            }
            return sbEscaped.ToString();
        }

        /// <summary>
        /// Replaces the whole member list with the given users and commits once at the end. A null
        /// array leaves the group empty. The return value is true when any single add failed, not
        /// when the operation succeeded.
        /// </summary>
        public bool SetMembership(dsUser[] arrUsers)
        {
            try
            {
                // this flag indicates whether the whole opration was successfull
                // For Bulk modify
                bool bErrorOccurred = false;

                // Clearing first means that any user who is not listed is dropped.
                ClearProperty("member");

                if (arrUsers != null)
                {
                    foreach (dsUser oMem in arrUsers)
                    {
                        try
                        {
                            int iRes = oDE.Properties["member"].Add(oMem.oDE.Properties["distinguishedName"].Value);
                        }
                        catch (Exception exp)
                        {
                            // Duplicate DNs in the input are skipped and not counted as errors.
                            if (exp.Message.Contains("The object already exists") == true)
                            {
                                continue;
                            }

                            bErrorOccurred = true;
                            FireNonCriticalErrorEvent(new Exception("An error occurred while adding '" + oMem.ToString() + "' to group '" + ToString() + "'.", exp));
                        }
                    }
                }

                // Nothing reaches the directory before this single commit.
                oDE.CommitChanges();
                return bErrorOccurred;
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while setting group memberhsip for " + ToString(), exp);
            }
        }
        #endregion

        /// <summary>
        /// Synchronises membership with a target set keyed by DN or by sIndexProperty. Pass one
        /// removes current members that are not in the target. Pass two adds target entries that
        /// are not present. Returns true if any step failed.
        /// </summary>
        public bool SetMembership(Dictionary<string, dsSecurableObject> dictMembers, string sIndexProperty)
        {
            // this flag indicates whether the whole opration was successfull
            // For Bulk modify
            bool bErrorOccurred = false;

            try
            {
                Dictionary<string, dsSecurableObject> dictCurrent = new Dictionary<string, dsSecurableObject>();
                // Current members include primary-group members but are not expanded through
                // nested groups.
                foreach (dsUnknownAccount oMember in GetMembers(true, false).Values)
                {
                    try
                    {
                        string sObjectIndex;
                        if (string.IsNullOrEmpty(sIndexProperty) == true)
                        {
                            // With no index property, the key is the DN. The dictionary's keys
                            // must then be DNs in the same form for entries to match.
                            sObjectIndex = oMember.ToSecurableObject().sDistinguishedName;
                        }
                        else
                        {
                            sObjectIndex = Convert.ToString(oMember.ToSecurableObject().GetADProp(sIndexProperty));
                        }

                        if (dictMembers.ContainsKey(sObjectIndex) == false)
                        {
                            // The remove is staged without a commit. Every remove from this pass
                            // is written by the single commit after the loop.
                            RemoveMember(oMember.ToSecurableObject(), false);
                            continue;
                        }

                        // Members already in the target are noted so pass two does not add them
                        // again. A duplicate key throws here and is reported as a non-critical
                        // error.
                        dictCurrent.Add(sObjectIndex, oMember.ToSecurableObject());
                    }
                    catch (Exception exp)
                    {
                        FireNonCriticalErrorEvent(new Exception("An error occurred on first run while setting membership on group " + ToString(), exp));
                        bErrorOccurred = true;
                    }
                }
                
                // Removals are written before any adds start.
                oDE.CommitChanges();

                foreach (string sMemIndexProp in dictMembers.Keys)
                {
                    try
                    {
                        if (dictCurrent.ContainsKey(sMemIndexProp) == false)
                        {
                            // Each add is committed on its own, so one failing member does not
                            // block the others.
                            AddMember(dictMembers[sMemIndexProp], false);
                            oDE.CommitChanges();
                        }
                    }
                    catch (Exception exp)
                    {
                        FireNonCriticalErrorEvent(new Exception("An error occurred on second run while setting membership on group " + ToString(), exp));
                        bErrorOccurred = true;
                    }
                }

                // Final commit for anything still staged on the entry.
                oDE.CommitChanges();
                return bErrorOccurred;
            }
            catch (Exception exp)
            {
                throw new Exception("A critical error occurred while setting group membership for group '"+sDistinguishedName+"'.", exp);
            }
        }
    }
}
