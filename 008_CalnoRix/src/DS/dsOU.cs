/*
 * Wraps one organizational unit's directory entry and acts on its contents. It creates users,
 * child OUs and groups beneath it, and enumerates users, child containers and computer accounts
 * with DirectorySearcher. Static helpers reshape distinguished names or build a whole chain of OUs
 * from one DN. Every constructor passes e_ADType.OU to dsBaseObject, and the instance members work
 * through the inherited oDE. Most instance methods wrap failures in a new Exception with a context
 * message, while CreateOUTree reports failure through its out parameter and a null result.
 */
namespace CalnoRix.DS
{
    using ActiveDs;
    using log4net;
    using CalnoRix.Common;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.DirectoryServices;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel;
    using System.ServiceModel.Dispatcher;
    using System.Timers;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using libSecureStream;

    public class dsOU : dsBaseObject
    {
        public dsOU(dsDomain oDomain, string sDistinguishedName) : base(e_ADType.OU, sDistinguishedName, oDomain)
        {
        }

        public dsOU(string sLDAPString) : base(e_ADType.OU, sLDAPString)
        {
        }

        public dsOU(DirectoryEntry oDE) : base(e_ADType.OU, oDE)
        {
        }

        /// <summary>
        /// With no entry the answer is false without contacting the directory; reading Guid makes
        /// the entry bind, so a missing object shows up as an exception. Only extended error 8333
        /// counts as absent, and any other failure is rethrown wrapped.
        /// </summary>
        public bool bExists
        {
            get
            {
                Guid g;

                try
                {
                    if (_oDE == null)
                    {
                        return false;
                    }
                    g = _oDE.Guid; // NativeObject Does not work ... So i'll force an update

                    return true;
                }
                catch (DirectoryServicesCOMException ex)
                {
                    //0x8007208F
                    //         0x8007208F (8333, 208F)
                    //                Unable to locate the distinguished Name.
                    if (ex.ExtendedError == 8333)
                    {
                        return false;
                    }

                    throw new Exception("Error while checking OU existance", ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error while checking OU existance", ex);
                }
            }
        }

        /// <summary>
        /// Creates new user account with the given account and password.
        /// </summary>
        /// <param name="sSAMAccountName">Domain account name.</param>
        /// <param name="cn">Name of user. E.g.: JohnDoe0026</param>
        /// <param name="sPassword">Account password.</param>
        /// <param name="bEnableAccount">True if account must be enabled (assigns NORMAL ACCOUNT flag), False if account must remain disabled.</param>
        /// <remarks>Assigns NORMAL ACCOUNT to user.</remarks>
        public dsUser CreateUser(string sSAMAccountName
                                 , string cn
                                 , string sPassword
                                 , bool bEnableAccount
                                 )
        {
            // Three stages run in order, each with its own error message: create and commit the
            // object, set the password, then optionally enable it. Anything escaping is wrapped
            // once more with the parameters listed and the password shown as one asterisk per
            // character.
            try
            {
                dsUser oNewUser;

                try
                {
                    DirectoryEntry oCrNewUser;

                    // The RDN uses cn while both logon names use sSAMAccountName, so the two may
                    // differ.
                    oCrNewUser = oDE.Children.Add("cn=" + cn, "user");

                    oCrNewUser.Properties["sAMAccountName"].Add(sSAMAccountName);

                    // The UPN suffix is derived from this OU's own path by
                    // dsDomain.GetDomainFQDNFromPath.
                    oCrNewUser.Properties["userPrincipalName"].Add(sSAMAccountName + "@" + dsDomain.GetDomainFQDNFromPath(oDE.Path));

                    // The object is committed before the password step, so ChangePassword is
                    // invoked on an object that already exists in the directory.
                    oCrNewUser.CommitChanges();

                    oNewUser = new dsUser(oCrNewUser);
                }
                catch (Exception ex)
                {
                    throw new Exception("An error occurred while creating account.", ex);
                }

                //set Password
                try
                {
                    oNewUser.oDE.Invoke("ChangePassword", new Object[] { null, sPassword });
                }
                catch (Exception ex)
                {
                    throw new Exception("An error occurred while changing password.", ex);
                }

                //we can enable the account
                try
                {
                    // Assigning the value replaces all userAccountControl flags with
                    // NORMAL_ACCOUNT alone, leaving ACCOUNTDISABLE cleared; when bEnableAccount is
                    // false nothing is written and the account keeps the state it was created
                    // with.
                    if (bEnableAccount)
                    {
                        /*
                    * Enabling or disabling a user object can be accomplished by setting the ACCOUNTDISABLE flag in the userAccountControl attribute.
                    * When a user is enabled, the ACCOUNTDISABLE flag is cleared (set to value 0). When a user is disabled, the ACCOUNTDISABLE flag is
                    * set (set to value 2).
                    */
                        oNewUser.oDE.Properties["userAccountControl"].Value = (int)dsHelper.ADS_UF_NORMAL_ACCOUNT;

                        oNewUser.oDE.CommitChanges();
                    }

                    return oNewUser;
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to set account status (userAccountControl).", ex);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("An error occurred while creating account with the following parameters\n"
                                    + "samAccountName: " + sSAMAccountName
                                    + "\ncn: " + cn
                                    + "\nPassword: " + new string('*', sPassword.Length)
                                    + "\nEnable Account: " + bEnableAccount.ToString(), ex);
            }
        }

        /// <summary>
        /// The child is only added here and not committed, so the OU reaches the directory only
        /// once CommitChanges is called on the returned object's entry.
        /// </summary>
        public dsOU CreateOU(string sName)
        {
            try
            {
                DirectoryEntry oNewDE;

                oNewDE = oDE.Children.Add("ou=" + sName, "organizationalUnit");

                return new dsOU(oNewDE);
            }
            catch (Exception ex)
            {
                throw new Exception("An error occurred while creating OU '" + sName + "' in '" + ToString() + "'.", ex);
            }
        }

        /// <summary>
        /// The name serves as both CN and sAMAccountName; no groupType is written, so the group
        /// takes the type the directory assigns by default.
        /// </summary>
        public dsGroup CreateGlobalSecurityGroup(string sName)
        {
            DirectoryEntry NewGroup;
            int nRes;

            try
            {
                NewGroup = oDE.Children.Add("CN=" + sName, "group");

                nRes = NewGroup.Properties["sAMAccountName"].Add(sName);
                NewGroup.CommitChanges();

                return new dsGroup(NewGroup);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to create group account " + sName + " in " + ToString() + ".", ex);
            }
        }

        /// <summary>
        /// Uses the same user clause as GetLDAPFilter, so computer accounts are left out; only
        /// sAMAccountName is loaded, and each result becomes a dsUser built from its path.
        /// </summary>
        public dsUser[] EnumUsers(SearchScope oSearchScope)
        {
            DirectorySearcher oSearch = null;
            SearchResultCollection oResults = null;
            dsUser[] arrResult = null;

            try
            {
                oDE.RefreshCache();

                oSearch = new DirectorySearcher(oDE, "(&(objectClass=user)(objectCategory=person))", new string[] { "sAMAccountName" }, oSearchScope);

                // A nonzero page size makes the search paged, so results beyond the server's
                // per-query size limit still arrive, 100 per page.
                oSearch.PageSize = 100;

                oResults = oSearch.FindAll();

                if (oResults.Count == 0)
                {
                    return new dsUser[0];
                }

                // Resizing the null array allocates one of exactly the result count.
                Array.Resize<dsUser>(ref arrResult, oResults.Count);

                int counter = 0;
                foreach (SearchResult oSR in oResults)
                {
                    arrResult[counter] = new dsUser(oSR.Path);
                    counter++;
                }
                return arrResult;
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to enumerate users in " + ToString() + ".", ex);
            }
            finally
            {
                // Searcher and results are disposed on every path, including the early return for
                // no results and the error path.
                if (oSearch != null)
                {
                    oSearch.Dispose();
                }

                if (oResults != null)
                {
                    oResults.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the unfiltered enumeration, then keeps only users that IsInOUList does not match
        /// against lstExcludeOUs; a null or empty list returns the full array unchanged.
        /// </summary>
        public dsUser[] EnumUsers(SearchScope oSearchScope, List<string> lstExcludeOUs)
        {
            dsUser[] arrDSUsers;
            List<dsUser> lstResults;

            arrDSUsers = EnumUsers(oSearchScope);

            if (lstExcludeOUs == null || lstExcludeOUs.Count == 0)
            {
                return arrDSUsers;
            }

            lstResults = new List<dsUser>();

            foreach (dsUser oUser in arrDSUsers)
            {
                if (IsInOUList(oUser, lstExcludeOUs) == false)
                {
                    lstResults.Add(oUser);
                }
            }

            return lstResults.ToArray();
        }

        /// <summary>
        /// Makes sure every OU named in sDN exists, creating missing ones from the domain root
        /// downwards, and returns the deepest one; errors are not thrown but put in sError with a
        /// null result.
        /// </summary>
        public static dsOU CreateOUTree(dsDomain oDom, string sDN, out string sError)
        {
            sError = null;
            DirectoryEntry oDEParent = null;

            try
            {
                // sDN must end with the domain's DN, whose length is cut off. Example for
                // DC=corp,DC=com: "OU=Sales,OU=HQ,DC=corp,DC=com" becomes "OU=Sales,OU=HQ,", then,
                // lowercased with each "ou=" marked by NUL and commas removed, splits into "sales"
                // and "hq".
                sDN = sDN.Substring(0, sDN.Length - oDom.sDistinguishedName.Length);
                sDN = sDN.ToLower().Replace("ou=", ((char)0).ToString()).Replace(",", "");

                string[] arrOUs = sDN.Split(new char[] { (char)0 }, StringSplitOptions.RemoveEmptyEntries);

                // A separate entry for the domain root is opened so the loop can dispose its
                // current parent without disposing the domain's own entry.
                oDEParent = new DirectoryEntry(oDom.oDE.Path);

                // Walks the names from last to first, from the level nearest the domain to the
                // leaf; in the example "hq" is handled under the root, then "sales" under "hq".
                for (int counter = arrOUs.GetUpperBound(0); counter >= 0; counter--)
                {
                    //Check if OU exists

                    string sOUDN = "ou=" + arrOUs[counter] + "," + oDEParent.Properties["distinguishedName"].Value.ToString();

                    // A missing OU is created and committed at once, so its distinguishedName can
                    // be read when the next level builds its DN from it.
                    if (oDom.Exists(sOUDN) == false)
                    {
                        //OU does not exists
                        //create it
                        DirectoryEntry oNewOU;

                        oNewOU = oDEParent.Children.Add("ou=" + arrOUs[counter], "organizationalUnit");
                        oNewOU.CommitChanges();

                        // In both branches the previous parent is disposed before the child takes
                        // its place, keeping one entry open at a time.
                        oDEParent.Dispose();
                        oDEParent = oNewOU;
                    }
                    else
                    {
                        DirectoryEntry y = SecureDirectory.CreateDirectoryEntry(oDom.sDomainLDAPPrefix + sOUDN);

                        //OU exists can continue
                        oDEParent.Dispose();
                        oDEParent = y;
                    }
                }

                // With no OU names in sDN the parent is still the domain root; the exception
                // thrown here ends up in sError.
                if (oDEParent.Path == oDom.oDE.Path)
                {
                    oDEParent.Dispose();
                    throw new ArgumentException("The given distinguished name is not of an OU.");
                }
                else
                {
                    return new dsOU(oDEParent);
                }
            }
            catch (Exception ex)
            {
                sError = "Unable to create OU tree.\n" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Lists direct children that are OUs or containers, wrapping each as a dsOU even when it
        /// is a plain container; on failure only the original message is kept, without an inner
        /// exception.
        /// </summary>
        public dsOU[] arrChildContainers
        {
            get
            {
                DirectorySearcher oSearch = null;
                SearchResultCollection src = null;

                try
                {
                    oSearch = new DirectorySearcher(oDE, "(|(objectClass=organizationalUnit)(objectClass=Container))",
                                                    new string[] { "name" }, SearchScope.OneLevel);

                    src = oSearch.FindAll();

                    dsOU[] arrResults = new dsOU[src.Count];

                    int counter = 0;

                    foreach (SearchResult sr in src)
                    {


                        arrResults[counter] = new dsOU(sr.Path);
                        counter++;
                    }
                    return arrResults;
                }
                catch (Exception ex)
                {
                    throw new Exception("An unexpected error occurred while trying to get the child containers." +
                                        "" + Environment.NewLine + ex.Message);
                }
                finally
                {
                    if (oSearch != null)
                    {
                        oSearch.Dispose();
                    }
                    if (src != null)
                    {
                        src.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Binds every computer found within the given scope and wraps it as a dsComputer, in
        /// search order; GetMachineAccountsList below does the same into a List.
        /// </summary>
        public dsComputer[] GetMachineAccounts(SearchScope oSearchScope)
        {
            DirectorySearcher oSearch = null;
            SearchResultCollection src = null;

            try
            {
                oSearch = new DirectorySearcher(oDE, "(objectClass=computer)", new string[] { "name" }, oSearchScope);

                src = oSearch.FindAll();

                dsComputer[] arrResults = new dsComputer[src.Count];

                int counter = 0;

                foreach (SearchResult sr in src)
                {


                    arrResults[counter] = new dsComputer(sr.GetDirectoryEntry());
                    counter++;
                }
                return arrResults;
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error occurred while trying to get the machine accounts." +
                                    "" + Environment.NewLine + ex.Message);
            }
            finally
            {
                if (oSearch != null)
                {
                    oSearch.Dispose();
                }
                if (src != null)
                {
                    src.Dispose();
                }
            }
        }

        public List<dsComputer> GetMachineAccountsList(SearchScope oSearchScope)
        {
            DirectorySearcher oSearch = null;
            SearchResultCollection src = null;

            try
            {
                oSearch = new DirectorySearcher(oDE, "(objectClass=computer)", new string[] { "name" }, oSearchScope);

                src = oSearch.FindAll();
                List<dsComputer> arrResults = new List<dsComputer>();

                foreach (SearchResult sr in src)
                {


                    arrResults.Add(new dsComputer(sr.GetDirectoryEntry()));

                }
                return arrResults;
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error occurred while trying to get the machine accounts." +
                                    "" + Environment.NewLine + ex.Message);
            }
            finally
            {
                if (oSearch != null)
                {
                    oSearch.Dispose();
                }
                if (src != null)
                {
                    src.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes the first RDN by cutting after the first comma not preceded by a backslash.
        /// Example: "CN=Doe\, John,OU=Sales,DC=corp,DC=com" passes the escaped comma, then cuts
        /// after " John," to give "OU=Sales,DC=corp,DC=com".
        /// </summary>
        public static string GetOUPathFromDistinguishedName(string sDN)
        {
            try
            {
                bool bContinue = true;

                while (bContinue)
                {
                    // A DN with no comma, or one starting with a comma, gives Substring a negative
                    // index; the exception is wrapped below.
                    int nIndexOfComma = sDN.IndexOf(",");

                    //Garantee this comma is not escaped.
                    if (sDN.Substring(nIndexOfComma - 1, 1) != "\\")
                    {
                        //this is DC, CN, OU
                        bContinue = false; // break the loop
                    }


                    sDN = sDN.Substring(nIndexOfComma + 1);
                }

                return sDN;
            }
            catch (Exception ex)
            {
                throw new Exception("An error occurred while getting OU path from DN '" + sDN + "'", ex);
            }
        }

        public static string GetLDAPPathFromDN(string sDN)
        {
            int nDCStart = sDN.ToLower().IndexOf(",dc=");

            if (nDCStart < 0)
            {
                return null;
            }

            // Skipping the four characters of ",dc=" leaves "corp,DC=com"; the remaining
            // separators then become dots, lowercased, while the DN after the slash keeps its
            // case.
            string sDomainName = sDN.Substring(nDCStart + 4);

            //Replace all ,dc= for .
            sDomainName = sDomainName.ToLower().Replace(",dc=", ".");

            return "LDAP://" + sDomainName + "/" + sDN;
        }
    }
}
