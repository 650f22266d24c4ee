/*
 * Adds identity and group-membership reading to dsBaseObject for directory objects that carry a
 * SID. Each constructor passes its arguments to the matching base constructor and then builds a
 * dsUnknownAccount from the resulting entry, wrapping any failure with the inputs used. The SID
 * properties read through that account. Group data comes from two sources: the tokenGroups
 * attribute, decoded from binary SIDs, and memberOf, whose distinguished names are bound as
 * dsGroup objects. Most list properties report a failing entry through FireNonCriticalErrorEvent
 * and carry on, while a failure of the whole read is rethrown wrapped.
 */
using System;
using System.DirectoryServices;
using System.Collections;
using System.Security.Principal;
using System.Collections.Generic;
using CalnoRix.DS.Cache;

namespace CalnoRix.DS
{
    public class dsSecurableObject : dsBaseObject
    {
        #region Constructors
 
        /// <summary>
        /// Takes an already resolved account instead of deriving one from a directory entry.
        /// </summary>
        protected dsSecurableObject (e_ADType eObjecType, dsUnknownAccount oUKA) : base (eObjecType, oUKA)
        {
            _oUnknownAccount = oUKA;
        }


        protected dsSecurableObject (e_ADType eObjectType, DirectoryEntry oDE) : base (eObjectType, oDE)
        {
            // A null entry is rejected with its own message rather than failing inside
            // dsUnknownAccount.
            if (oDE == null)
            {
                throw new Exception ("An attempt was made to create an instance of Securable Object with a null Directory Entry.");
            }
            try
            {
                // Uses the oDE property as held by the base class, not the argument.
                _oUnknownAccount = new dsUnknownAccount (this.oDE);
            }
            catch (Exception eX)
            {
                throw new Exception ("An error occurred while trying to initialize Securable Object of type '" + eObjectType.ToString() +
                    "' from Directory Entry '" + oDE.Path + "'.", eX);
            }
        }

        /// <summary>
        /// The search parameters are repeated in the error message so that a failed lookup can be
        /// traced.
        /// </summary>
        protected dsSecurableObject (e_ADType eObjectType, DirectoryEntry oDE, string sFilter, SearchScope oScope) : base (eObjectType, oDE, sFilter, oScope)
        {
            try
            {
                _oUnknownAccount = new dsUnknownAccount (this.oDE);
            }
            catch (Exception eX)
            {
                throw new Exception ("An error occurred while trying to initialize a Securable Object with the following parameters:\n" +
                 "Directory Entry: " + oDE.Path + "\n" +
                 "Filter: " + sFilter + "\n" +
                 "Scope: " + oScope.ToString (), eX);
            }
        }

        protected dsSecurableObject (e_ADType eObjectType, string sLDAPString) : base (eObjectType, sLDAPString)
        {
            try
            {
                _oUnknownAccount = new dsUnknownAccount (oDE);
            }
            catch (Exception eX)
            {
                throw new Exception ("An error occurred while trying to initialize a Securable Object with LDAP String '" + sLDAPString + "'.", eX);
            }

        }


        /// <summary>
        /// Builds the object from a distinguished name within oDom. On failure, the message names
        /// the domain's DNS name and the DN.
        /// </summary>
        protected dsSecurableObject (e_ADType eObjectType, dsDomain oDom, string sDN) : base (eObjectType, sDN, oDom)
        {
            try
            {
                _oUnknownAccount = new dsUnknownAccount (oDE);
            }
            catch (Exception eX)
            {
                throw new Exception ("An error occurred while trying to initialize a Securable Object with the following parameters:\n" +
                    "Domain Object: " + oDom.sDNSName + "\n" +
                    "Distinguished Name: " + sDN, eX);
            }
        }


        #endregion
        #region Private Functions

        /// <summary>
        /// Source of oSID and sSID; each constructor sets it, and ToUnknownAccount returns it.
        /// </summary>
        private dsUnknownAccount _oUnknownAccount;

        #endregion
        #region Public Properties

        /// <summary>
        /// Returns the transitive group SIDs as an ArrayList of SecurityIdentifier. tokenGroups is
        /// a constructed attribute, so RefreshCache must load it explicitly before it can be read.
        /// Unlike lstTokenGroupsSIDS, one malformed entry aborts the whole read with a wrapped
        /// exception, and a null collection returns null.
        /// </summary>
        public ArrayList arlTokenGroups
        {
            get
            {               
                var arlTokenGroups = new ArrayList ();
                try
                {
                    arlTokenGroups = new ArrayList ();

                    //new ADSI Method to retrieve tokengroups
                    //http://msdn.microsoft.com/en-us/library/aa746475.aspx

                    oDE.RefreshCache (new string[] { "tokenGroups" });

                    PropertyValueCollection oValueCollection = null;
                    oValueCollection = oDE.Properties["tokenGroups"];

                    if (oValueCollection == null)
                    {
                        return null;
                    }

                    foreach (byte[] bTokenGroupByte in oValueCollection)
                    {
                        // Each value is the binary form of a SID; offset 0 reads it from the start
                        // of the array.
                        SecurityIdentifier oGroupSID = new SecurityIdentifier (bTokenGroupByte, 0);
                        arlTokenGroups.Add (oGroupSID);
                    }

                    return arlTokenGroups;
                }
                catch (Exception eX)
                {
                    throw new Exception ("An error occurred while retrieving TokenGroups from '" + oDE.Path + "'.", eX);
                }
            }           
        }

        public string sSAMAccountName
        {
            get
            {
                // Convert.ToString turns a missing property into an empty string rather than null.
                return Convert.ToString (GetADProp ("sAMAccountName"));
            }
            set
            {
                SetProperty ("sSAMAccountName", value);
            }
        }

        public dsUnknownAccount oUnknownAccount
        {
            get
            {
                return _oUnknownAccount;
            }
        }

        public string sSID
        {
            get
            {
                // Gives the SDDL string form, such as S-1-5-21-1-2-3-1000.
                return oSID.ToString();
            }
        }
        /// <summary>
        /// Delegates to the account held in _oUnknownAccount.
        /// </summary>
        public SecurityIdentifier oSID
        {
            get
            {
                return _oUnknownAccount.oSID;
            }
        }

        /// <summary>
        /// Reads the same source as arlTokenGroups but returns a typed list. A missing collection
        /// gives an empty list, and any value that cannot become a SID is reported and skipped.
        /// </summary>
        public List<SecurityIdentifier> lstTokenGroupsSIDS
        {
            get
            {
                try
                {
                    List<SecurityIdentifier> lstGroups = new List<SecurityIdentifier>();

                    //new ADSI Method to retrieve tokengroups
                    //http://msdn.microsoft.com/en-us/library/aa746475.aspx
                    oDE.RefreshCache(new string[] { "tokenGroups" });

                    PropertyValueCollection oValueCollection = null;
                    oValueCollection = oDE.Properties["tokenGroups"];
                    if (oValueCollection != null)
                    {
                        foreach (byte[] bTokenGroupByte in oValueCollection)
                        {
                            try
                            {
                                SecurityIdentifier oGroupSID = new SecurityIdentifier(bTokenGroupByte, 0);
                                lstGroups.Add(oGroupSID);
                            }
                            catch (Exception eX)
                            {
                                FireNonCriticalErrorEvent(new Exception("An error occurred while retrieving token group.", eX));
                            }
                        }
                    }

                    return lstGroups;
                }
                catch (Exception eX)
                {
                    throw new Exception("An error occurred while retrieivng Token Groups.", eX);
                }
            }
        }

        /// <summary>
        /// Resolves each memberOf distinguished name to a dsGroup and keeps only its SID, so every
        /// entry costs a directory bind. Entries that fail are reported and skipped, and the
        /// primary group is not included.
        /// </summary>
        public List<SecurityIdentifier> lstMemberOfGroupsSIDS
        {
            get
            {
                try
                {
                    List<SecurityIdentifier> lstGroups = new List<SecurityIdentifier>();
                    //http://msdn.microsoft.com/en-us/library/system.directoryservices.directoryentry.properties.aspx
                    //Properties includes an index called memberOf, which returns a collection of groups. This is not a multivalued attribute of the memberOf property. It is a multivalued attribute of the nTSecurityDescriptor property. Users often use memberOf to see a user's group membership because the user's tokenGroups attribute is not available on the client. To refresh the memberOf property, wait for the user to log off and log back on.
                    oDE.RefreshCache(new string[] { "memberof" });

                    PropertyValueCollection oValueCollection = null;
                    oValueCollection = oDE.Properties["memberof"];
                    if (oValueCollection != null)
                    {
                        foreach (string sGroupDistingishedName in oValueCollection)
                        {
                            try
                            {
                                //get the forest based on the group dn
                                string sGroupForest = dsDomain.GetDomainFQDNFromPath(sGroupDistingishedName);
                                //create the group object using the group DN
                                dsGroup oGroup;
                                // The DN is prefixed with the object's domain LDAP prefix. Each
                                // '/' is escaped as '\/' because an unescaped slash would be read
                                // as a path separator in the ADsPath.
                                oGroup = new dsGroup(new DirectoryEntry(oDom.sDomainLDAPPrefix + sGroupDistingishedName.Replace("/", "\\/")));
                                lstGroups.Add(oGroup.oSID);
                            }
                            catch (Exception eX)
                            {
                                FireNonCriticalErrorEvent(new Exception("An error occurred while retrieving memberOf group.", eX));
                            }
                        }
                    }

                    return lstGroups;
                }
                catch (Exception eX)
                {
                    throw new Exception("An error occurred while retrieivng memberOf Groups.", eX);
                }
            }
        }

        /// <summary>
        /// Binds a dsGroup for each token-group SID. A SID that fails to bind is reported and left
        /// out, so the list can be shorter than lstTokenGroupsSIDS.
        /// </summary>
        public List<dsGroup> lstTokenGroups
        {
            get
            {
                try
                {
                    var lstGroups = new List<dsGroup>();


                    foreach (var oSID in lstTokenGroupsSIDS)
                    {
                        try
                        {
                            //add it to the collection
                            lstGroups.Add(new dsGroup(oSID));
                        }
                        catch (Exception eX)
                        {
                            FireNonCriticalErrorEvent(new Exception("An error occurred while adding Group '" + oSID.ToString() + "' to Group List.", eX));
                        }
                    }
                    return lstGroups;
                }
                catch (Exception eX)
                {
                    throw new Exception("An error occurred while retrieing list of token group objects for " + ToString(), eX);
                }
            }
        }

        /// <summary>
        /// Unlike lstTokenGroups, there is no per-group catch here: one SID that fails to become a
        /// dsGroup aborts the whole list with a wrapped exception.
        /// </summary>
        public List<dsGroup> lstMemberOfGroups
        {
            get
            {
                try
                {
                    var lstGroups = new List<dsGroup>();

                    foreach (var oSIDGroup in lstMemberOfGroupsSIDS)
                    {
                        lstGroups.Add(new dsGroup(oSIDGroup));
                    }

                    return lstGroups;
                }
                catch (Exception eX)
                {
                    throw new Exception("An error occurred while retrieing list of memberOf group objects for " + ToString(), eX);
                }
            }
        }

        /// <summary>
        /// Returns the memberOf groups as full dsGroup objects and then appends the primary group.
        /// It is the only group list in this class that includes the primary group.
        /// </summary>
        public List<dsGroup> lstDirectMemberOfGroups
        {
            get
            {
                try
                {
                    List<dsGroup> lstGroups = new List<dsGroup>();

                    //http://msdn.microsoft.com/en-us/library/system.directoryservices.directoryentry.properties.aspx
                    //Properties includes an index called memberOf, which returns a collection of groups. This is not a multivalued attribute of the memberOf property. It is a multivalued attribute of the nTSecurityDescriptor property. Users often use memberOf to see a user's group membership because the user's tokenGroups attribute is not available on the client. To refresh the memberOf property, wait for the user to log off and log back on.
                    oDE.RefreshCache(new string[] { "memberof" });

                    PropertyValueCollection oValueCollection = null;
                    oValueCollection = oDE.Properties["memberof"];
                    if (oValueCollection != null)
                    {
                        foreach (string sGroupDistingishedName in oValueCollection)
                        {
                            try
                            {
                                //get the forest based on the group dn
                                string sGroupForest = dsDomain.GetDomainFQDNFromPath(sGroupDistingishedName);
                                //create the group object using the group DN
                                dsGroup oGroup = new dsGroup(new DirectoryEntry(oDom.sDomainLDAPPrefix + sGroupDistingishedName.Replace("/", "\\/")));
                                lstGroups.Add(oGroup);
                            }
                            catch (Exception eX)
                            {
                                FireNonCriticalErrorEvent(new Exception("An error occurred while retrieving memberOf group.", eX));
                            }
                        }
                    }
                    // add the primary group, which memberOf does not list

                    try
                    {
                        // primaryGroupID holds only the relative ID. Convert.ToString gives an
                        // empty string when it is absent, which skips this step.
                        string primaryGroupRid = Convert.ToString(oDE.Properties["primaryGroupID"].Value);
                        if (!String.IsNullOrEmpty(primaryGroupRid) && oDom != null)
                        {
                            // The group SID is the domain SID plus '-' and the RID: domain
                            // S-1-5-21-1-2-3 with RID 1000 gives S-1-5-21-1-2-3-1000.
                            string primaryGroupSID = Convert.ToString(oDom.oSID.Value) + '-' + primaryGroupRid;
                            if (!String.IsNullOrEmpty(primaryGroupSID))
                            {
                                dsGroup oPrimaryGroup = new dsGroup(new System.Security.Principal.SecurityIdentifier(primaryGroupSID));
                                // The primary group is added only when Contains does not report it
                                // as already present, so no duplicate is added.
                                if (!lstGroups.Contains(oPrimaryGroup))
                                {
                                    lstGroups.Add(oPrimaryGroup);
                                }
                            }
                        }
                    }
                    catch (Exception eX)
                    {
                        // A failure here is only reported; the memberOf groups already collected
                        // are still returned.
                        FireNonCriticalErrorEvent(new Exception("An error occurred while retrieving memberOf primary Group.", eX));
                    }

                    return lstGroups;
                }
                catch (Exception eX)
                {
                    throw new Exception("An error occurred while retrieivng memberOf Groups.", eX);
                }
            }
        }



        /// <summary>
        /// Searches the transitive token groups and compares each SID's string form with GroupSID
        /// exactly, so case and format must match the SDDL output.
        /// </summary>
        public bool IsBelongToGroup(string GroupSID)
        {
            foreach (Object o in arlTokenGroups)
            {
                if (o != null)
                {
                    if (o.ToString() == GroupSID) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When bDirectMembership is true, only memberOf SIDs are searched, which leaves out the
        /// primary group; otherwise token groups are used. The comparison ignores case.
        /// </summary>
        public bool IsBelongToGroup(string GroupSID, bool bDirectMembership)
        {
            List<SecurityIdentifier> oGroups;
            if (bDirectMembership)
            {
                oGroups = lstMemberOfGroupsSIDS;
            }
            else
            {
                oGroups = lstTokenGroupsSIDS;
            }
            foreach (SecurityIdentifier oGroupSID in oGroups)
            {
                if (oGroupSID != null)
                {
                    if (oGroupSID.ToString().ToLower() == GroupSID.ToLower()) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the account held in _oUnknownAccount. Only when none is set does it look one up
        /// in dsCache by SID.
        /// </summary>
        public dsUnknownAccount ToUnknownAccount ()
        {
            if (_oUnknownAccount == null)
            {
                _oUnknownAccount = dsCache.UnkownAccountsCache.GetAccount (new System.Security.Principal.SecurityIdentifier (sSID));
            }
            return _oUnknownAccount;
        }

        #endregion
    }
}
