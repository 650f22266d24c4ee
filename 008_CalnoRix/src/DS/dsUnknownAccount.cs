/*
 * Models a Windows account known by SID, by "domain\name" logon name or by a directory entry, and
 * resolves the missing pieces. Each constructor sends its input through one of the private
 * Initialize overloads, which fill the shared fields: authority name, account name, SID, account
 * type and resolved values. Later, the LDAP or WinNT bind path, the directory entry, the full user
 * name and the domain object are worked out on demand and cached in fields. Several getters
 * (IsDomainMember, oDE) can rewrite those fields, so the authority and name can change after
 * construction. Conversions to user, group, computer or securable objects work only for domain
 * members.
 */
using System;
using System.DirectoryServices;
using System.Security.Principal;
using ActiveDs;
using CalnoRix.API;
using CalnoRix.General;
using CalnoRix.DS.Cache;

namespace CalnoRix.DS
{

    /// <summary>
    /// Represents an account identified by SID, logon name or directory entry.
    /// </summary>
    public class dsUnknownAccount : IEquatable<dsUnknownAccount>
    {
        #region Enums

        /// <summary>
        /// Chosen by GetAuthority from the lower-cased SID string's prefix; UNKOWN is returned when
        /// no listed prefix matches.
        /// </summary>
        public enum e_Authorities
        {
            NULL,
            WORLD,
            LOCAL,
            CREATOR,
            NON_UNIQUE,
            NT_AUTHORITY,
            NT_AUTHORITY_DOMAIN_OR_MACHINE,
            UNKOWN,
        }

        #endregion

        #region Sub Classes

        /// <summary>
        /// Raised when a directory entry of schema class "contact" is passed in;
        /// Initialize(DirectoryEntry) rethrows it unwrapped so callers can catch it by type.
        /// </summary>
        public class UnsupportedObjectFoundException : Exception
        {
            public UnsupportedObjectFoundException() { }
            public UnsupportedObjectFoundException(string message) : base(message) { }
            public UnsupportedObjectFoundException(string message, Exception inner) : base(message, inner) { }
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// Authority part of the logon name; Initialize only fills it when empty, so a value set
        /// earlier wins, and IsDomainMember may later copy sResolvedAuthority_Data into it.
        /// </summary>
        string sDomainDNSName_Data;
        string sAccountName_Data;
        SecurityIdentifier oSID_Data;
        apiSid2Name2Sid.e_ACCOUNT_TYPE eAccountType_Data;
        /// <summary>
        /// The name and authority exactly as the lookup returned them, kept apart from the possibly
        /// overridden sAccountName_Data and sDomainDNSName_Data.
        /// </summary>
        string sResolvedName_Data;
        string sResolvedAuthority_Data;
        e_Authorities eAuthority_Data;

        /// <summary>
        /// Lazily built caches for sIADSConnectionString, sFullUserName and oDE; a null or empty
        /// value means "not yet computed".
        /// </summary>
        string sIADSConnectionString_Data;
        string sFullUserName_Data;
        DirectoryEntry oDE_Data;

        #endregion

        #region Constructors

        internal dsUnknownAccount(string sLogonName_In)
        {
            Initialize(sLogonName_In);
        }

        internal dsUnknownAccount(string sDomainDNSName_In, string sAccountName_In)
        {
            // Joins the parts into a "domain\account" string, so this follows the same
            // name-resolution path as the single-string constructor.
            Initialize(sDomainDNSName_In + @"\" + sAccountName_In);
        }

        internal dsUnknownAccount(SecurityIdentifier oSID_In)
        {
            try
            {
                Initialize(oSID_In);
            }
            catch (apiSid2Name2Sid.NoAccountMappingException NAMException_In)
            {
                // Passes the no-mapping exception on unwrapped so callers can tell an unmapped SID
                // apart from other failures, which are wrapped with the SID text.
                throw NAMException_In;
            }
            catch (Exception EX_In)
            {
                throw new Exception("An error occurred while trying to initialize Unknown Account with SID '" + oSID_In?.ToString() + "'.", EX_In);
            }
        }

        internal dsUnknownAccount(string sDomainDNSName_In, SecurityIdentifier oSID_In)
        {
            try
            {
                // The null check sits inside the try, so a null SID also ends up wrapped in the
                // outer message naming the machine.
                if (oSID_In == null)
                {
                    throw new Exception("An attempt to initialize an unknown account with empty SID was made.");
                }
                Initialize(oSID_In, sDomainDNSName_In);
            }
            catch (Exception EX_In)
            {
                throw new Exception("An error occurred while trying to initialize Unknown Account with SID '" + oSID_In?.ToString() + "' on machine '" + sDomainDNSName_In + "'.", EX_In);
            }
        }

        internal dsUnknownAccount(DirectoryEntry oDE_In)
        {
            Initialize(oDE_In);
        }

        internal dsUnknownAccount(dsDomain oDom_In, string sAccount_In)
        {
            try
            {
                if (oDom_In == null)
                    throw new Exception("Domain object is null.");
                if (string.IsNullOrEmpty(sAccount_In))
                    throw new Exception("Account Name is null");

                Initialize(oDom_In.sDNSName + @"\" + sAccount_In);
            }
            catch (Exception EX_In)
            {
                throw new Exception("An error occurred while trying to initialize Unknown Account '" + oDom_In?.ToString() + @"\" + sAccount_In + "'", EX_In);
            }
        }

        internal dsUnknownAccount(SecurityIdentifier oSID_In, params string[] aMachineNames_In)
        {
            // Resolves the SID against the given machine names, then initializes from whatever the
            // lookup returns through the matching Initialize overload.
            Initialize(apiSid2Name2Sid.GetName(oSID_In, aMachineNames_In));
        }

        #endregion

        #region Private Methods

        #region Constructors

        /// <summary>
        /// Resolves a logon name or SID string through GetSID and hands the result to the matching
        /// Initialize overload; any failure is wrapped with the current account name.
        /// </summary>
        private void Initialize(string sSIDorSAMName_In)
        {
            try
            {
                InternalTrace.Write("Initializing unknown account '{0}'", sSIDorSAMName_In);

                Initialize(apiSid2Name2Sid.GetSID(sSIDorSAMName_In, null));
            }
            catch (Exception EX_In)
            {
                throw new Exception("An error occurred while initializing Unknown Account '" + sAccountName + "'", EX_In);
            }
        }

        private void Initialize(DirectoryEntry oDE_In)
        {
            // Set before the null check, so this authority stays in place even if the entry is
            // rejected or a read below throws.
            eAuthority_Data = e_Authorities.NT_AUTHORITY_DOMAIN_OR_MACHINE;

            if (oDE_In == null)
                throw new Exception("An attempt to initialize an unknown account with empty DirectoryEntry was made.");

            try
            {
                // Contacts are rejected up front because the rest of this method needs account
                // attributes such as objectSid.
                if (oDE_In.SchemaClassName.ToLower() == "contact")
                    throw new UnsupportedObjectFoundException("Unsupported object was found. " + oDE_In.Name);

                // Finds the owning domain from the entry itself, so authority and resolved
                // authority are both that domain's DNS name.
                sDomainDNSName_Data = dsCache.Domains.GetDomainFromAnyDE(oDE_In).sDNSName;
                sResolvedAuthority_Data = sDomainDNSName_Data;
                sAccountName_Data = Convert.ToString(oDE_In.Properties["samAccountName"].Value);
                sResolvedName_Data = sAccountName_Data;

                // objectSid comes back as a byte array; the SecurityIdentifier reads it from
                // offset 0.
                byte[] objectSID = (byte[])oDE_In.Properties["objectSid"].Value;
                oSID_Data = new SecurityIdentifier(objectSID, 0);

                PropertyValueCollection props = oDE_In.Properties["objectclass"];

                // The last objectClass value is taken as the most specific class; for example, a
                // list ending in "top, person, organizationalPerson, user" gives "user" and so the
                // User type. Any other last value maps to Unknown.
                var schema_name = props[props.Count - 1].ToString().ToLower();
                if (schema_name == "user")
                    eAccountType_Data = apiSid2Name2Sid.e_ACCOUNT_TYPE.User;
                else if (schema_name == "group")
                    eAccountType_Data = apiSid2Name2Sid.e_ACCOUNT_TYPE.Group;
                else if (schema_name == "computer")
                    eAccountType_Data = apiSid2Name2Sid.e_ACCOUNT_TYPE.Computer;
                else
                    eAccountType_Data = apiSid2Name2Sid.e_ACCOUNT_TYPE.Unknown;

                // GetAuthority reads oSID, so it must run after oSID_Data is set above.
                eAuthority_Data = GetAuthority();
                oDE_Data = oDE_In;
            }
            catch (Exception EX_In)
            {
                // Lets the unsupported-object exception through as is; every other failure is
                // wrapped with the entry's path.
                if (EX_In is UnsupportedObjectFoundException) throw;
                throw new Exception("An error occurred while trying to initialize Unknown Account with DirectoryEntry '" + oDE_In.Path + "'", EX_In);
            }
        }

        /// <summary>
        /// Fills fields from a lookup result, keeping any domain or account name already set by the
        /// caller. For built-in SIDs, the domain is replaced by the machine the lookup ran on
        /// (sResolvedOn), because bIsBuiltIn reads oSID and so has to come after oSID_Data is
        /// assigned.
        /// </summary>
        private void Initialize(apiSid2Name2Sid.s_AccountInfo sAcDetail_In)
        {
            InternalTrace.Write("Initializing unknown account info.");

            //Initialize with best available info
            if (string.IsNullOrEmpty(sDomainDNSName_Data))
                sDomainDNSName_Data = sAcDetail_In.sAuthority;
            if (string.IsNullOrEmpty(sAccountName_Data))
                sAccountName_Data = sAcDetail_In.sAccountName;
            oSID_Data = sAcDetail_In.oSID;
            if (bIsBuiltIn)
                sDomainDNSName_Data = sAcDetail_In.sResolvedOn;
            eAccountType_Data = sAcDetail_In.eAccountType;

            //Save up resolved data
            sResolvedName_Data = sAcDetail_In.sAccountName;
            sResolvedAuthority_Data = sAcDetail_In.sAuthority;
            eAuthority_Data = GetAuthority();

            //Private attributes will be resolved on demand
            oDE_Data = null;
        }

        private void Initialize(SecurityIdentifier oSID_In)
        {
            Initialize(apiSid2Name2Sid.GetName((string)null, oSID_In));
        }

        private void Initialize(SecurityIdentifier oSID_In, string sDomainName_In)
        {
            // Storing the domain first makes Initialize(s_AccountInfo) keep it rather than taking
            // the lookup's authority.
            sDomainDNSName_Data = sDomainName_In;
            Initialize(apiSid2Name2Sid.GetName(sDomainName_In, oSID_In));
        }


        /// <summary>
        /// Classifies the SID by its textual prefix. Under "s-1-5", the string length decides:
        /// "s-1-5-18" is 8 characters, so it gives NT_AUTHORITY, while a longer SID of more than 20
        /// characters gives NT_AUTHORITY_DOMAIN_OR_MACHINE.
        /// </summary>
        private e_Authorities GetAuthority()
        {
            string sSID = oSID.ToString().ToLower();

            if (sSID.StartsWith("s-1-0")) return e_Authorities.NULL;
            if (sSID.StartsWith("s-1-1")) return e_Authorities.WORLD;
            if (sSID.StartsWith("s-1-2")) return e_Authorities.LOCAL;
            if (sSID.StartsWith("s-1-3")) return e_Authorities.CREATOR;
            if (sSID.StartsWith("s-1-4")) return e_Authorities.NON_UNIQUE;

            if (sSID.StartsWith("s-1-5"))
            {
                if (sSID.Length <= 20)
                    return e_Authorities.NT_AUTHORITY;
                else
                    return e_Authorities.NT_AUTHORITY_DOMAIN_OR_MACHINE;
            }

            return e_Authorities.UNKOWN;
        }

        /// <summary>
        /// Has a side effect: when the domain name is empty, it copies the resolved authority into
        /// it, which changes sAuthority, sLogonName and ToString from then on. Membership means the
        /// domain cache knows that name.
        /// </summary>
        private bool IsDomainMember
        {
            get
            {
                if (string.IsNullOrEmpty(sDomainDNSName_Data))
                {
                    if (string.IsNullOrEmpty(sResolvedAuthority_Data))
                        return false;
                    sDomainDNSName_Data = sResolvedAuthority_Data;
                }
                return dsCache.Domains.IsDomainExists(sDomainDNSName_Data);
            }
        }
        #endregion

        #endregion

        #region Public Properties

        public e_Authorities eAuthority
        {
            get
            {
                return eAuthority_Data;
            }
        }

        public bool bIsDomainMember
        {
            get
            {
                return IsDomainMember;
            }
        }

        public string sAuthority
        {
            get
            {
                return this.sDomainDNSName_Data;
            }
        }

        public string sAccountName
        {
            get { return this.sAccountName_Data; }
        }

        public SecurityIdentifier oSID
        {
            get { return this.oSID_Data; }
        }

        public apiSid2Name2Sid.e_ACCOUNT_TYPE eAccountType
        {
            get { return this.eAccountType_Data; }
        }

        /// <summary>
        /// Falls back to a system SID-to-NTAccount translation when no name was resolved, and
        /// caches that result; Translate throws if the SID cannot be mapped.
        /// </summary>
        public string sResolvedName
        {
            get
            {
                if (string.IsNullOrEmpty(sResolvedName_Data))
                    sResolvedName_Data = oSID.Translate(typeof(NTAccount)).ToString();
                return sResolvedName_Data;
            }
        }

        public string sResolvedAuthority
        {
            get
            {
                return sResolvedAuthority_Data;
            }
        }

        public bool bIsBuiltIn
        {
            get
            {
                // True for SIDs whose string starts with "s-1-5-32"; this test also drives the
                // domain substitution in Initialize(s_AccountInfo).
                return oSID.ToString().ToLower().StartsWith("s-1-5-32");
            }
        }

        public bool bIsNTAuthrority
        {
            get
            {
                // A short S-1-5 SID that is not built-in; for example "S-1-5-32-544" has length
                // 12, giving NT_AUTHORITY, but bIsBuiltIn excludes it.
                return eAuthority == e_Authorities.NT_AUTHORITY && !bIsBuiltIn;
            }
        }

        public bool bIsGroupOrAlias
        {
            get
            {
                return (eAccountType == apiSid2Name2Sid.e_ACCOUNT_TYPE.Group |
                    eAccountType == apiSid2Name2Sid.e_ACCOUNT_TYPE.Alias);
            }
        }

        public WellKnownSidType eWellKnownSIDType
        {
            get
            {
                // Tests the enum values 0 through 60 in order and returns the first one the SID
                // matches; a NullSid result also covers the case where nothing in that range
                // matched.
                for (int i = 0; i <= 60; i++)
                    if (oSID.IsWellKnown((WellKnownSidType)i)) return (WellKnownSidType)i;
                return WellKnownSidType.NullSid;
            }
        }

        public string sIADSConnectionString
        {
            get
            {
                try
                {
                    // Only S-1-5 authorities get a bind path; all other SIDs throw, and that
                    // exception is wrapped by the catch below.
                    if (eAuthority != e_Authorities.NT_AUTHORITY &
                        eAuthority != e_Authorities.NT_AUTHORITY_DOMAIN_OR_MACHINE)
                        throw new Exception("Account is not NT Authority account.");

                    if (!string.IsNullOrEmpty(sIADSConnectionString_Data))
                        return sIADSConnectionString_Data;

                    if (IsDomainMember)
                        sIADSConnectionString_Data = "LDAP://" + this.oDom.sDNSName + "/" + ConvertName(apiDSCrackNames.DS_NAME_FORMAT.DS_FQDN_1779_NAME);
                    else
                        sIADSConnectionString_Data = "WinNT://" + this.sDomainDNSName_Data + "/" + this.sAccountName_Data;

                    return sIADSConnectionString_Data;
                }
                catch (Exception EX_In)
                {
                    throw new Exception("An error occurred while retrieving IADS connection string for '" + this.sDomainDNSName_Data + @"\" + this.sAccountName_Data + "'.", EX_In);
                }
            }
        }

        public string sLogonName
        {
            get { return this.sDomainDNSName_Data + @"\" + this.sAccountName_Data; }
        }

        public dsDomain oDom
        {
            get
            {
                // IsDomainMember may fill the domain name first, so the cache lookup below uses
                // that possibly updated name.
                if (!IsDomainMember)
                    throw new Exception("Unable to retrieve domain object for non-domain account '" + this.sDomainDNSName_Data + @"\" + this.sAccountName_Data + "'.");

                return dsCache.Domains.GetDomain(this.sDomainDNSName_Data);
            }
        }

        public string sFullUserName
        {
            get
            {
                // Computed once and cached; a null value means not yet fetched. The non-user check
                // sits outside the try, so that exception reaches callers unwrapped.
                if (sFullUserName_Data == null)
                {
                    if (eAccountType != apiSid2Name2Sid.e_ACCOUNT_TYPE.User)
                        throw new Exception("This method is only valid for accounts of type 'User'");

                    DirectoryEntry oUser = null;
                    try
                    {
                        if (this.eAccountType == apiSid2Name2Sid.e_ACCOUNT_TYPE.User)
                        {
                            if (this.IsDomainMember)
                            {
                                // Domain users read the name through the dsUser object; local
                                // users bind their WinNT path and read the ADSI FullName.
                                sFullUserName_Data = ToUser().sName;
                            }
                            else
                            {
                                oUser = new DirectoryEntry(sIADSConnectionString);
                                IADsUser oIADsUser = oUser.NativeObject as IADsUser;
                                sFullUserName_Data = oIADsUser.FullName;
                            }
                        }
                        else
                            throw new Exception(sLogonName + " is not a user account. Full User Name can only be retrieved for user account.");

                        return sFullUserName_Data;
                    }
                    catch (Exception EX_In)
                    {
                        throw new Exception("An error occurred while retrieving full User Name for '" + sLogonName + "'.", EX_In);
                    }
                    finally
                    {
                        // Only the temporary WinNT entry is disposed; the cached oDE_Data is not
                        // touched here.
                        if (oUser != null) oUser.Dispose();
                    }
                }
                return sFullUserName_Data;
            }
        }



        #endregion

        #region Public Methods

        public dsUser ToUser()
        {
            if (this.bIsDomainMember)
                if (eAccountType == apiSid2Name2Sid.e_ACCOUNT_TYPE.User)
                    return new dsUser(oSID);

            throw new Exception(sLogonName + " is either not a domain member, or not a user.");
        }

        public dsComputer ToComputer()
        {
            try
            {
                if (this.bIsDomainMember)
                    if (this.oDE.SchemaClassName.ToLower() == "computer")
                        return new dsComputer(oSID);

                throw new Exception(sLogonName + " is either not a domain member, or not a machine.");
            }
            catch (Exception EX_In)
            {
                throw new Exception("An error occurred while converting unknown account '" + ToString() + "' to machine object.", EX_In);
            }
        }

        public dsGroup ToGroup()
        {
            if (this.bIsDomainMember)
                if (eAccountType == apiSid2Name2Sid.e_ACCOUNT_TYPE.Group || eAccountType == apiSid2Name2Sid.e_ACCOUNT_TYPE.Alias)
                    return new dsGroup(oDE);

            throw new Exception(sLogonName + " is either not a domain member, or not a group.");
        }

        public dsSecurableObject ToSecurableObject()
        {
            if (!bIsDomainMember)
                throw new Exception(sLogonName + " is not a domain member.");

            var acType = eAccountType;
            // Alias accounts fall to the default branch and throw, even though ToGroup alone would
            // accept them.
            switch (acType)
            {
                case apiSid2Name2Sid.e_ACCOUNT_TYPE.User: return ToUser();
                case apiSid2Name2Sid.e_ACCOUNT_TYPE.Group: return ToGroup();
                case apiSid2Name2Sid.e_ACCOUNT_TYPE.Computer: return ToComputer();
                default: throw new Exception("Unable to convert '" + sLogonName + "' of type '" + eAccountType.ToString() + "' to Securable Object.");
            }
        }

        public string ConvertName(apiDSCrackNames.DS_NAME_FORMAT eTargetFormat)
        {
            if (!IsDomainMember)
                throw new Exception("Name Conversation is only valid for domain accounts.");

            // Asks DsCrackNames to convert this SID (or a matching SID history) into the target
            // format, bound against the stored domain name, with referrals across trusts allowed.
            var res = apiDSCrackNames.HandleDsCrackNames(
                apiDSCrackNames.DS_NAME_FLAGS.DS_NAME_FLAG_TRUST_REFERRAL,
                apiDSCrackNames.DS_NAME_FORMAT.DS_SID_OR_SID_HISTORY_NAME,
                eTargetFormat,
                new string[] { oSID.ToString() },
                sDomainDNSName_Data);

            // Exactly one result is expected because exactly one SID was submitted.
            if (res.Length != 1)
                throw new Exception("An unexpected number of results returned while converting sid '" +
                    oSID.ToString() + "' (Account: " + sDomainDNSName_Data + @"\" + sAccountName_Data + ")");

            if (res[0].status == apiDSCrackNames.DS_NAME_ERROR.DS_NAME_NO_ERROR)
                return res[0].pName;
            else
                throw new Exception("An error occurred while converting sid '" + oSID.ToString() + "' (Account: " +
                    sDomainDNSName_Data + @"\" + sAccountName_Data + "). Error: " + res[0].status.ToString());
        }

        public override string ToString()
        {
            return sDomainDNSName_Data + @"\" + sAccountName_Data;
        }

        /// <summary>
        /// Stricter than Equals: the SIDs must match and the "domain\account" strings must match
        /// without regard to case.
        /// </summary>
        public bool IsSameAs(dsUnknownAccount oAccount)
        {
            if (oAccount.oSID != oSID) return false;

            return this.sLogonName.ToLower() == oAccount.sLogonName.ToLower();
        }

        public DirectoryEntry oDE
        {
            get
            {
                try
                {
                    InternalTrace.Write("Getting unknown account directory entry.");
                    InternalTrace.WriteVerbose("Getting Domain {0} object", sDomainDNSName_Data);
                    // The account's domain must be in the cache; its SID is used below to check
                    // that this account belongs to it.
                    dsDomain oDomain = dsCache.Domains.GetDomain(this.sDomainDNSName_Data);

                    //First, make sure this SID belongs to the account's domain.
                    if (!this.oSID.ToString().ToLower().Contains(oDomain.oSID.ToString().ToLower()))
                        Initialize(this.ToString());

                    try
                    {
                        // Reuses the cached entry after reloading its properties. A null cache
                        // skips this block and falls through to the SID bind below.
                        if (oDE_Data != null)
                        {
                            InternalTrace.WriteVerbose("Refreshing entry cache");
                            oDE_Data.RefreshCache();
                            return oDE_Data;
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        try
                        {
                            InternalTrace.Write("Directory entry was disposed. Renewing entry");
                            // A disposed entry still holds its Path, so a fresh entry is bound to
                            // the same path.
                            oDE_Data = new DirectoryEntry(oDE_Data.Path);
                            oDE_Data.RefreshCache();
                            return oDE_Data;
                        }
                        catch (Exception EX_In)
                        {
                            throw new Exception("An error occurred while refreshing DE '" + oDE_Data.Path + "' after DE was previously disposed.", EX_In);
                        }
                    }
                    catch (Exception EX_In)
                    {
                        try
                        {
                            //Use more complicated dsCracknames resolution
                            apiDSCrackNames.DS_NAME_RESULT_ITEM[] res = apiDSCrackNames.HandleDsCrackNames(
                                apiDSCrackNames.DS_NAME_FLAGS.DS_NAME_NO_FLAGS,
                                apiDSCrackNames.DS_NAME_FORMAT.DS_SID_OR_SID_HISTORY_NAME,
                                apiDSCrackNames.DS_NAME_FORMAT.DS_FQDN_1779_NAME,
                                new string[] { this.oSID.ToString() },
                                this.sDomainDNSName_Data);

                            if (res == null) throw new Exception("dsCrackNames returned null after normal resolved failed.", EX_In);

                            if (res[0].status == apiDSCrackNames.DS_NAME_ERROR.DS_NAME_NO_ERROR)
                            {
                                oDE_Data = new DirectoryEntry("LDAP://" + res[0].pDomain + "/" + res[0].pName);
                                oDE_Data.RefreshCache();
                                return oDE_Data;
                            }
                            else
                            {
                                throw new Exception("dsCrackNames failed with the following error: " + res[0].status.ToString());
                            }
                        }
                        catch (Exception EX2_In)
                        {
                            // The message carries the first failure's full chain and the retry
                            // failure as inner exception, so both causes are kept.
                            throw new Exception("Normal resolved failed with error\n" + sxDebug.GetRecursiveException(EX_In) + "\n and additional retry with dsCrachNames failed as well.", EX2_In);
                        }
                    }

                    if (!this.bIsDomainMember)
                        throw new Exception("'" + this.ToString() + "' is not a domain member.");

                    InternalTrace.WriteVerbose("Getting SID binary format");
                    //Get the SID binary format
                    byte[] sidBytes = new byte[oSID.BinaryLength];
                    oSID.GetBinaryForm(sidBytes, 0);
                    string sSID = "";
                    foreach (byte b in sidBytes) sSID += b.ToString("X2");
                    InternalTrace.WriteVerbose("SID binary format '{0}'", sSID);

                    //Open the user using its SID
                    string sUserADSPath = oDomain.sDomainLDAPString + "<SID=" + sSID + ">";
                    InternalTrace.WriteVerbose("Binding to user directory entry - {0}", sUserADSPath);

                    oDE_Data = new DirectoryEntry(sUserADSPath);
                    try
                    {
                        // Creating a DirectoryEntry does not contact the server; RefreshCache
                        // forces the bind, so a SID missing from the domain fails here.
                        oDE_Data.RefreshCache();
                    }
                    catch (Exception EX_In)
                    {
                        throw new Exception("SID not found in '" + oDomain.ToString() + "'", EX_In);
                    }

                    return oDE_Data;
                }
                catch (Exception EX_In)
                {
                    throw new Exception("Unable to retrieve Directory Entry for Unknown Account '" + this.ToString() + "'.", EX_In);
                }
            }
        }

        #endregion

        #region Static

        public static dsUnknownAccount GetAccountByADsPathWinNT(string sADSPath)
        {
            if (string.IsNullOrEmpty(sADSPath))
                throw new Exception("An empty string was passed to GetAccountByADsPathWinNT.");

            sADSPath = sADSPath.ToLower();

            if (!sADSPath.Contains("winnt://"))
                throw new Exception("An error occurred in GetAccountByADsPathWinNT while parsing '" + sADSPath + "'. WinNT prefix not found.");
            sADSPath = sADSPath.Substring("winnt://".Length);

            // Cuts off everything from the first comma, such as a class suffix, before splitting
            // on slashes.
            if (sADSPath.Contains(","))
                sADSPath = sADSPath.Substring(0, sADSPath.IndexOf(','));

            string[] sADSPath_Spllited = sADSPath.Split('/');
            int iLength = sADSPath_Spllited.Length;

            if (iLength == 2)
                return new dsUnknownAccount(sADSPath_Spllited[0], sADSPath_Spllited[1]);
            else if (iLength == 3)
                return new dsUnknownAccount(sADSPath_Spllited[1], sADSPath_Spllited[2]);
            else
                throw new Exception("Unable to resolve '" + sADSPath + "' (GetAccountByADsPathWinNT)");
        }

        public static dsUnknownAccount CurrentAccount()
        {
            // Uses the SID of the current process's Windows identity, so name resolution goes
            // through the SID constructor.
            return new dsUnknownAccount(WindowsIdentity.GetCurrent().User);
        }

        #endregion

        /// <summary>
        /// Identity is decided by SID alone, compared by value through SecurityIdentifier's
        /// equality operator; a null other gives false.
        /// </summary>
        public bool Equals(dsUnknownAccount other)
        {
            if (other == null)
                return false;

            return oSID_Data == other.oSID_Data;
        }
    }
}
