/*
 * Finds or creates a company container and, inside it, a product container under the domain's
 * "cn=Program Data" container, then binds the inherited key entry to the product container. Each
 * constructor sets the domain, using the cache's default domain when none is given, stores any
 * names passed in and calls InitValueHive. The object is therefore ready for dsDirectoryKey
 * operations once constructed. Missing company or product names fall back to the Windows Forms
 * application's company and product names.
 */
using System;
using System.DirectoryServices;
using System.Windows.Forms;

namespace CalnoRix.DS
{
    public class dsDirectoryHive : dsDirectoryKey
    {
        private string _sProductName;
        private string _sCompany;

        #region Constructors
        public dsDirectoryHive()
        {
            _oDom = Cache.dsCache.Domains.GetDomain();

            InitValueHive();
        }

        public dsDirectoryHive(dsDomain oDom)
        {
            _oDom = oDom;

            InitValueHive();
        }

        public dsDirectoryHive(dsDomain oDom, string sProductName)
        {
            _oDom = oDom;

            _sProductName=sProductName;

            InitValueHive();
        }

        public dsDirectoryHive(dsDomain oDom, string sCompany, string sProductName)
        {
            _oDom = oDom;

            _sProductName = sProductName;

            _sCompany = sCompany;

            InitValueHive();
        }
        #endregion

        private string sProductName
        {
            get
            {
                // A null or empty product name falls back to Application.ProductName.
                if (string.IsNullOrEmpty(_sProductName))
                    return Application.ProductName;

                return _sProductName;
            }
        }

        private string sCompany
        {
            get
            {
                // A null or empty company name falls back to Application.CompanyName.
                if (string.IsNullOrEmpty(_sCompany))
                    return Application.CompanyName;

                return _sCompany;
            }
        }

        #region Destructor
        ~dsDirectoryHive()
        {
            if (_oDE != null)
                _oDE.Dispose();
        }
        #endregion


        private void InitValueHive()
        {
            DirectoryEntry oDERoot = null;
            DirectoryEntry oDECmp = null;

            try
            {
                // Open Root Configuration Container

                oDERoot = new DirectoryEntry(_oDom.sDomainLDAPString + "cn=Program Data," + _oDom.sDomainLDAPSuffix);

                try
                {
                    // When the company container is missing, it and the product container are both
                    // created and committed, and the method returns early with _oDE on the new
                    // product container.
                    if (!HasChild(oDERoot, "cn=" + sCompany, out oDECmp))
                    {
                        oDECmp = oDERoot.Children.Add("cn=" + sCompany, "container");

                        oDECmp.CommitChanges();

                        _oDE = oDECmp.Children.Add("cn=" + sProductName, "container");

                        _oDE.CommitChanges();

                        return;
                    }
                }
                catch (Exception exp)
                {
                    throw new Exception("An unexpected error occurred while retrieving company configuration container '" + Application.CompanyName + "'.", exp);
                }

                try
                {
                    // Otherwise the product container is looked up inside the found company
                    // container and created if absent.
                    if (!HasChild(oDECmp, "cn=" + sProductName, out _oDE))
                    {
                        _oDE = oDECmp.Children.Add("cn=" + sProductName, "container");

                        _oDE.CommitChanges();
                    }
                }
                catch (Exception exp)
                {
                    throw new Exception("An unexpected error occurred while retrieving product configuration container '" + Application.ProductName + "'.", exp);
                }

            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while initilizing Directory Hive Object.", exp);
            }
            finally
            {
                // The root and company entries are released in every case; only _oDE, the product
                // container, stays open.
                if (oDERoot != null)
                    oDERoot.Dispose();

                if (oDECmp != null)
                    oDECmp.Dispose();
            }
        }

        public bool HasChild(DirectoryEntry oDE, string filter, out DirectoryEntry child)
        {
            child = null;

            bool bRetVal = false;

            // One-level search for the first child matching filter wrapped in "(&(...))", so
            // "cn=Co" gives "(&(cn=Co))"; child stays null when nothing matches.
            using (DirectorySearcher DS = new DirectorySearcher(oDE,string.Format("(&({0}))",filter),new string []{"cn"},SearchScope.OneLevel))
            {
                SearchResult SR = DS.FindOne();

                if (SR != null) 
                {
                    bRetVal = true;

                    child = SR.GetDirectoryEntry();
                }
            }

            return bRetVal;
        }
    }
}
