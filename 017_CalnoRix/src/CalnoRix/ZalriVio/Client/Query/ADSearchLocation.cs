/*
 * Keeps the current Active Directory search location: the chosen domain, plus an OU given both as
 * a distinguished name (OUDN) and as an LDAP path (OUPath). Construction binds to the given
 * domain, or to the first cached domain when none is given. UpdateDomain must succeed before the
 * string overload of UpdateOU, because that overload builds the LDAP path from DomainName.
 * GetSearchRoot opens the stored path with the domain's credentials. Load and Save keep a
 * domain/search-root pair under a per-user registry key.
 */
using System;
using System.DirectoryServices;
using System.Security.AccessControl;
using Microsoft.Win32;
using libSecureStream;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Query
{
    public class ADSearchLocation
	{
		/// <summary>
		/// The registry key becomes HKCU\Software\CalnoRix\ZalriVio\&lt;RegKeyName&gt;, which holds
		/// the two values named below.
		/// </summary>
		private const string cKeyPath = @"Software\CalnoRix\ZalriVio";
		private const string cDomainName = "domainName";
		private const string cSearchRoot = "searchRoot";

		#region Objects
		public string RegKeyName { get; protected set; }
		public dsDomain oDomain { get; protected set; }
        public string DomainName { get; protected set; }
        public string OUPath { get; protected set; }
        public string OUDN { get; protected set; }
		public bool IsDomainInitialized { get; protected set; }
		public string GivenDomainName { get; private set; }
		#endregion

		public ADSearchLocation() : this((dsDomain)null) { }
		protected ADSearchLocation(dsDomain oDom)
		{
			try
			{
				// This is set before Init, so Load and Save still have a key name even when domain
				// setup throws.
				RegKeyName = "Preferences";
				Init(oDom);
			}
			catch (Exception exp)
			{
				// A failed Init is only traced, so the object can still be built with
				// IsDomainInitialized false.
				string sDomainName;

				if (oDom != null) sDomainName = oDom.sDNSName;
				else sDomainName = System.Environment.UserDomainName;

				sxTrace.WriteEvent(
					System.Diagnostics.TraceEventType.Error,
					"Active Directory Searcher",
					0,
					"An error occurred while retrieving domain information.\r\nDomain:{0}\r\nError description:{1}",
					sDomainName, sxDebug.GetRecursiveException(exp) );
			}			
		}

		private void Init(dsDomain domain)
		{
			try
			{
				// With no domain given, the first domain in the domain cache is used.
				if (domain == null)
					domain = dsCache.Domains.GetFirstDomain();

				UpdateDomain(domain);

				//Get the domain distinguished name
				OUPath = domain.oDE.Path;
				// These overwrite the path that UpdateDomain set through UpdateOU, using the
				// domain entry's own path instead.
				OUDN = domain.sDistinguishedName;

			}
			catch (ADConnectionMissingException) { }
		}

		/// <summary>
		/// Holds the distinguished name of the domain root, set only by UpdateDomain, so
		/// IsDefaultSearchLocation can tell whether OUDN still points at the root.
		/// </summary>
		private string sOUDN = System.String.Empty;

		private string RegKey
		{
			get { return $@"{cKeyPath}\{RegKeyName}"; }
		}

		public bool IsDefaultSearchLocation
		{
			get
			{
				return (0 == System.String.Compare(sOUDN, OUDN, true) );
			}
		}
		public void UpdateDomain(dsDomain oDom)
		{
			// Setup is skipped only when the same instance is already set up; it is compared by
			// reference, not by name.
			if ((object)oDomain == (object)oDom && IsDomainInitialized)
				return;

			IsDomainInitialized = false;
			// This is recorded before the availability check, so it names the domain that was
			// tried even when that domain is rejected and the previous oDomain is kept.
			GivenDomainName = oDom.sDNSName;

			#region security check
			if (oDom.bIsOK == false)
			{
				throw new Exception("Domain is unavailable.");
			}
			#endregion

			oDomain = oDom;
			DomainName = oDom.sDNSName;
			sOUDN = oDom.sDistinguishedName;
			IsDomainInitialized = true;
			// Choosing a domain resets the OU to the domain root.
			UpdateOU(sOUDN);
		}

		public void UpdateOU(dsDomain oDom, DirectoryEntry oDE)
		{
			UpdateDomain(oDom);

			OUPath = oDE.Path;
			// The entry is expected to have at least one distinguishedName value, because index 0
			// is read directly.
			OUDN = Convert.ToString(oDE.Properties["distinguishedName"][0]);
		}

		public void UpdateOU(string dn)
		{
			if (String.IsNullOrEmpty(dn) == true)
				return;

			#region security check
			if (oDomain == null)
				throw new Exception("Must set domain first.");
			#endregion

			OUDN = dn;
			OUPath = String.Format("LDAP://{0}/{1}", DomainName, dn);
		}

		public DirectoryEntry GetSearchRoot()
		{
			DirectoryEntry objRoot;

			try
			{
				objRoot = SecureDirectory.CreateDirectoryEntry(OUPath);
                var adConnection = oDomain.ADConnection;
                if (adConnection != null)
                    adConnection.ApplyCredential(objRoot);
				// RefreshCache forces a bind, so a bad path or bad credentials fail here and are
				// wrapped, not left for the first search.
				objRoot.RefreshCache();
			}
			catch (Exception e)
			{
				throw new Exception(String.Format("Unable to use the specified location as the search root."), e);
			}

			return objRoot;
		}

		public void Load(out string selectedDomain, out string selectedRootSearch)
		{
			selectedRootSearch = String.Empty;
			selectedDomain = String.Empty;

			try
			{
				using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(RegKey))
				{
					// Missing registry values fall back to the current domain and OU, and
					// CreateSubKey creates the key if it is absent.
					string sDomainName = Convert.ToString(oKey.GetValue(cDomainName, DomainName));
					string sOUDN = Convert.ToString(oKey.GetValue(cSearchRoot, OUDN));

					// The saved pair is used only if the domain and the path agree. Otherwise the
					// current pair is used, and if neither agrees both outputs stay empty.
					if (CompareDomainNames(sDomainName, sOUDN) == true)
					{
						selectedRootSearch = sOUDN;
						selectedDomain = sDomainName;
					}
					else if (CompareDomainNames(DomainName, OUDN) == true)
					{
						selectedRootSearch = OUDN;
						selectedDomain = DomainName;
					}
				}

			}
			catch (Exception)
			{
			}

		}


		/// <summary>
		/// Compares the first label of the DNS name with the first DC= value of the path,
		/// case-sensitively. "corp.example.com" against "OU=Srv,DC=corp,DC=example,DC=com" gives
		/// "corp" on both sides, so the result is true. A path with no DC= is false, and so is any
		/// exception.
		/// </summary>
		private bool CompareDomainNames(string sDomainName, string string_path)
		{
			try
			{
				string sDom;
				string sDC;
				int index = sDomainName.IndexOf(".");

				if (-1 != index)
				{
					sDom = sDomainName.Substring(0, index);
				}
				else
				{
					sDom = sDomainName;
				}

				index = string_path.IndexOf("DC=");

				if (-1 != index)
				{
					//Take the DC portion.
					sDC = string_path.Substring(index + 3);

					//Take the domain name only.
					index = sDC.IndexOf(",");

					if (-1 != index)
						sDC = sDC.Substring(0, index);

					if (0 == sDom.CompareTo(sDC))
						return true;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		public void Save(string sDomainName, string sOUDN)
		{
			// An incomplete pair is never written, so Load always finds both values or falls back.
			if (String.IsNullOrEmpty(sDomainName) == true || String.IsNullOrEmpty(sOUDN) == true)
				return;

			using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(RegKey))
			{
				oKey.SetValue(cDomainName, sDomainName);
				oKey.SetValue(cSearchRoot, sOUDN);
			}
		}
	}
}
