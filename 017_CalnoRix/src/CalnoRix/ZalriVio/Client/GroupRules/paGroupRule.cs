/*
 * Turns one rule, loaded from XML, into a list of computer names. The rule type picks both the
 * check that Validate runs and the lookup that GetComputers runs. An OU or group rule reads the
 * directory entry at the LDAP path, and a filter rule searches under that path with the stored
 * LDAP filter. An IP range rule only has its two bounds checked. GetComputers calls Validate
 * first, so a bad rule throws before any directory search starts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.DirectoryServices;
using CalnoRix.General;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using System.Net;

namespace CalnoRix.ZalriVio.Client.GroupRules
{
    public class paGroupRule
    {
        public paGroupRule()
        {
        }

        /// <summary>
        /// Directory path, read according to RuleType: the OU for OU rules, the group for group
        /// rules, the search root for filter rules. It is serialized as the XML element LDAPString.
        /// </summary>
        private String _sLDAPStirng;
        [XmlElement("LDAPString")]
        public String sLDAPStirng
        {
            get { return _sLDAPStirng; }
            set { _sLDAPStirng = value; }
        }


        /// <summary>
        /// The start and end addresses are read only by the IP range check.
        /// </summary>
        private String _sFromIP;
        [XmlElement("FromIP")]
        public String sFromIP
        {
            get { return _sFromIP; }
            set { _sFromIP = value; }
        }

        private String _sToIP;
        [XmlElement("ToIP")]
        public String ToIp
        {
            get { return _sToIP; }
            set { _sToIP = value; }
        }

        /// <summary>
        /// LDAP search filter, read only by LDAPFilter rules together with the search root in
        /// sLDAPStirng.
        /// </summary>
        private String _sLPADFilter;
        [XmlElement("LDAPFilter")]
        public String sLPADFilter
        {
            get { return _sLPADFilter; }
            set { _sLPADFilter = value; }
        }

        private eRuleType _eRuleType;
        [XmlElement("RuleType")]
        public eRuleType RuleType
        {
            get { return _eRuleType; }
            set { _eRuleType = value; }
        }

        private String _sName;
        [XmlElement("Name")]
        public String sName
        {
            get { return _sName; }
            set { _sName = value; }
        }

        #region Private Validation Methods
       
        /// <summary>
        /// Rejects a search root that is empty, lacks the text LDAP, or names no existing directory
        /// entry, then builds the cache query object from the filter. An exception from either step
        /// is rethrown under one general message, with the specific cause kept as the inner
        /// exception.
        /// </summary>
        void ValidateLDAPFilter()
        {
            try
            {
                if (string.IsNullOrEmpty(sLDAPStirng) || !sLDAPStirng.Contains("LDAP") || !DirectoryEntry.Exists(sLDAPStirng))
                    throw new Exception("Parameter LDAP string of the search root is not in correct format.");

                dsCacheLDAPQueryString queryString = new dsCacheLDAPQueryString(sLPADFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Invalid parameter for LDAP filter.", ex);
            }
        }

        /// <summary>
        /// Both bounds must parse as addresses, and the range may span at most 1000 addresses.
        /// Every failure, including this method's own checks, is wrapped in one outer exception.
        /// </summary>
        void ValidateIPRange()
        {
            try
            {
                IPAddress from;
                IPAddress to;
                bool bFrom = IPAddress.TryParse(this.sFromIP, out from);
                bool bTo = IPAddress.TryParse(this.ToIp, out to);
                // When both bounds fail to parse, the message names both fields, From IP first.
                if (!bFrom || !bTo)
                {
                    string sParam = "";
                    if (!bFrom) sParam = "From IP";
                    if (!bTo)
                    {
                        if (!string.IsNullOrEmpty(sParam))
                            sParam += " And ";
                        sParam += " To IP";
                    }
                    throw new Exception("IP format is incorrect"+ " (" + sParam + ").");
                }
                    

                byte[] byFrom = from.GetAddressBytes();
                byte[] byTo = to.GetAddressBytes();

                long ltemp;
                long lFcfrom = 0;
                long lFCto = 0;


                for (int i = 0; i < 4; i++)
                {
                    ltemp = (long)1 << (8 * (3 - i));
                    lFcfrom += byFrom[i] * ltemp;
                    lFCto += byTo[i] * ltemp;
                }
                long lComputerNum = lFCto - lFcfrom;
                // A To address below From is rejected; equal addresses give 0 and pass.
                if( lFCto -lFcfrom<0)
                    throw new Exception("To IP is smaller the From IP");
                if(lComputerNum > 1000)
                    throw new Exception("Maximum IP Range allowed is 1000");
            }
            catch (Exception ex)
            {
                throw new Exception("Invalid parameter.", ex);
            }
        }

        /// <summary>
        /// Checks that the path exists and that the second value in its objectclass list is group,
        /// compared case-insensitively through ToLower. Otherwise the last class value is kept and
        /// reported in the error.
        /// </summary>
        void ValidateADGroup()
        {
            try
            {
                if (string.IsNullOrEmpty(sLDAPStirng) || !sLDAPStirng.Contains("LDAP") || !DirectoryEntry.Exists(sLDAPStirng))
                    throw new Exception("Parameter LDAP string of a group is not in correct format.");

                DirectoryEntry mygroup = null;
                String sObjectClass = "";
                using (mygroup = new DirectoryEntry(sLDAPStirng))
                {
                    PropertyValueCollection values = mygroup.Properties["objectclass"];
                    if (values.Count < 2 || Convert.ToString(values[1]).ToLower()!="group")
                    {
                        sObjectClass =  values[values.Count - 1].ToString();
                    }

                }
                // The throw comes after the using block, so the directory entry is already
                // disposed when the error leaves.
                if (!string.IsNullOrEmpty(sObjectClass))
                    throw new Exception("Given object class is not a group (" + sObjectClass + ")");
            }
            catch (Exception ex)
            {
                throw new Exception("Invalid parameter for a Group Rule.", ex);
            }
        }

        /// <summary>
        /// Same checks as ValidateADGroup, except that the second objectclass value must be
        /// organizationalunit.
        /// </summary>
        void ValidateADOU()
        {
             try
            {
                if (string.IsNullOrEmpty(sLDAPStirng) || !sLDAPStirng.Contains("LDAP") || !DirectoryEntry.Exists(sLDAPStirng))
                    throw new Exception("Parameter LDAP string of an OU is not in correct format");


                DirectoryEntry myOU = null;
                String sObjectClass = "";
                using (myOU = new DirectoryEntry(sLDAPStirng))
                {
                    PropertyValueCollection values = myOU.Properties["objectclass"];
                    if (values.Count < 2 || Convert.ToString(values[1]).ToLower() != "organizationalunit")
                    {
                        sObjectClass = values[values.Count - 1].ToString();
                    }

                }
                if (!string.IsNullOrEmpty(sObjectClass))
                    throw new Exception("Given object class is not OU (" + sObjectClass + ")");
            }
            catch (Exception ex)
            {
                throw new Exception("Invalid parameter for an OU Rule.", ex);
            }
        }

        #endregion

        /// <summary>
        /// Chooses the check by RuleType; a value outside the four handled cases passes without any
        /// check.
        /// </summary>
        public void Validate() {

            switch (this.RuleType)
            {
                case eRuleType.OU:
                    ValidateADOU();
                    break;
                case eRuleType.ADGroup:
                    ValidateADGroup();
                    break;
                case eRuleType.LDAPFilter:
                    ValidateLDAPFilter();
                    break;
                case eRuleType.IPRange:
                    ValidateIPRange();
                    break;
            }
        }

        #region Get Computers
        /// <summary>
        /// Validate runs first, so a malformed rule throws before any directory connection or
        /// search.
        /// </summary>
        public List<String> GetComputers()
        {
            Validate();
            List<String> lComputes = new List<string>();

            switch (this.RuleType)
            {
                case eRuleType.OU:
                    lComputes.AddRange(GetComputersFromOu());
                    break;
                case eRuleType.ADGroup:
                    lComputes.AddRange(GetComputersFromGroup());
                    break;
                case eRuleType.LDAPFilter:
                    lComputes.AddRange(GetComputersFromLDAP());
                    break;
                case eRuleType.IPRange:
                    lComputes.AddRange(GetComputersFromIPRange());
                    break;
            }
            return lComputes;
        }

        List<String> GetComputersFromOu()
        {
            List<String> lComputes = new List<string>();
            // only computers in the OU
            string filter = @"(&(objectclass=computer))";

            using (DirectoryEntry de = new DirectoryEntry(this.sLDAPStirng))
            {
                // OneLevel limits results to computers directly inside the OU; computers in child
                // OUs are not returned.
                using (DirectorySearcher deSearch = new DirectorySearcher(de, filter, new string[] { "cn" }, SearchScope.OneLevel))
                {
                    // Setting a page size turns on paged searching, so results beyond the server's
                    // per-query size limit still arrive.
                    deSearch.PageSize = 1000;
                    foreach (SearchResult r in deSearch.FindAll())
                    {
                        // Only cn is loaded, and its first value is taken as the computer name.
                        lComputes.Add(r.Properties["cn"][0].ToString());
                    }
                }
            }
            return lComputes;
        }

        List<String> GetComputersFromLDAP()
        {
            List<String> lComputes = new List<string>();
            using (DirectoryEntry de = new DirectoryEntry(this.sLDAPStirng))
            {
                // Subtree searches the root and everything below it with the rule's own filter, so
                // results are computers only if the filter restricts them to computers.
                using (DirectorySearcher deSearch = new DirectorySearcher(de, this.sLPADFilter, new string[] { "cn" }, SearchScope.Subtree))
                {
                    deSearch.PageSize = 1000;
                    foreach (SearchResult r in deSearch.FindAll())
                    {
                        lComputes.Add(r.Properties["cn"][0].ToString());
                    }
                }
            }
            return lComputes;
        }

        List<String> GetComputersFromGroup()
        {
            List<String> lComputes = new List<string>();
            DirectoryEntry mygroup = null;
            using (mygroup = new DirectoryEntry(this.sLDAPStirng))
            {
                dsGroup dsGroup = new dsGroup(mygroup);
                // Computer account logon names end with a dollar sign; Replace strips every dollar
                // sign, leaving the bare name.
                foreach(dsUnknownAccount acccount in dsGroup.GetMembers(true,true).Values)
                    lComputes.Add(acccount.sLogonName.Replace("$", ""));
            }
            return lComputes;
        }
        List<String> GetComputersFromIPRange()
        {
            List<String> lComputes = new List<string>();
            return lComputes;
        }
        #endregion

        /// <summary>
        /// Shows the rule name, or the rule type when no name is set.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(sName))
                return RuleType.ToString();
            return sName;
        }
    }
}
