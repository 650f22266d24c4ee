/*
 * Helpers for choosing computers from Active Directory. ResultMachineInfo turns an LDAP
 * SearchResult into plain strings, and ResultMachineInfoCollection returns them sorted by name.
 * ADSearchLocation tracks the domain and the OU used as search root. It starts from a given domain
 * or the cached default, and UpdateDomain resets the OU to the domain root. UpdateOU then narrows
 * it, and UpdateOU(string) needs a domain set first. Load and Save keep the chosen domain and root
 * under the current user's registry.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using System.DirectoryServices;
using System.Collections.ObjectModel;
using DevComponents.DotNetBar;
using CalnoRix.General;

using CalnoRix.DS;
using CalnoRix.DS.Cache;

namespace paConsole.UI.Wizards
{
	#region Public helper functions
	public class ResultMachineInfo
	{
        /// <summary>
        /// Shared by every instance; each machine returns the same image.
        /// </summary>
        internal static Image computerImage = null;

		public Image Image { 
                   get{ return computerImage;}}
		public string Name {get; set;}
		public string FQDN {get; set;}
		public string NetBios {get; set;}
		public string DomainDnsName {get; set;}
		public string Description { get; set; }

        public ResultMachineInfo()
        {
            Description = "";
        }
		/// <summary>
		/// Properties missing from the result become empty strings.
		/// </summary>
		public ResultMachineInfo(SearchResult oSR, string domainDnsName)
		{
			Name = GetProperty(oSR, "name");
			FQDN = GetProperty(oSR, "dNSHostName");
			Description = GetProperty(oSR, "description");
			// Removes all trailing '$' characters, e.g. "PC01$" becomes "PC01".
			NetBios = GetProperty(oSR, "samAccountName").TrimEnd('$');
			DomainDnsName = domainDnsName;
		}

		private string GetProperty(SearchResult oSR, string sProp)
		{
			string ret = "";
			// Takes only the first value of a multi-valued property; a missing or empty property
			// gives "".
			if (oSR.Properties[sProp] != null && oSR.Properties[sProp].Count > 0)
			{
				return Convert.ToString(oSR.Properties[sProp][0]);
			}
			return ret;
		}
	
	}

	public class ResultMachineInfoCollection : Collection<ResultMachineInfo>
	{
		/// <summary>
		/// Sorts a copy, so the collection keeps its insertion order.
		/// </summary>
		public ResultMachineInfo[] GetItemsSorted()
		{
			System.Collections.Generic.List<ResultMachineInfo> ret = new System.Collections.Generic.List<ResultMachineInfo>();
			ret.AddRange(this);
			ret.Sort(Compare);
			return ret.ToArray();
		}		
		private int Compare(ResultMachineInfo x, ResultMachineInfo y)
		{
			CaseInsensitiveComparer comp = new CaseInsensitiveComparer();
			return comp.Compare(x.Name, y.Name);
		}
	}

	public class MachineDoubleClickEventArgs : EventArgs
	{
		public MachineDoubleClickEventArgs()
		{
		}

		public ResultMachineInfo Machine { get; set; }
	}

	class ADSearchLocation
	{
		#region Private Members
		private string _sDefaultSearchLocation = string.Empty;
		private const string Reg_User_Preferences = "Software\\CalnoRix\\ZalriVio";
		#endregion Private Members	
		
		#region Public Interface
		public ADSearchLocation() : this(null)
		{
		}

		protected ADSearchLocation(dsDomain oDom)
		{
			// Failures are only traced, so the object can be left without a domain; a later
			// UpdateOU(string) then throws "Must set domain first."
			try
			{
				RegKeyName = "Preferences";
				Init(oDom);
			}
			catch (Exception exc)
			{
				// Logs the requested domain, or the user's environment domain when none was given.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Active Directory Searcher", 0, "An error occured while retrieving domain information.\r\nDomain:{0}\r\nError description:{1}"
					, oDom == null ? Environment.UserDomainName : oDom.sDNSName, sxDebug.GetRecursiveException(exc));
			}
		}

		private void Init(dsDomain oDom)
		{
			if (null == oDom)
				oDom = dsCache.Domains.GetDomain();

			UpdateDomain(oDom);
			// Replaces the path UpdateDomain built with the domain entry's own path.
			OUPath = oDom.oDE.Path;
			OUDN = oDom.sDistinguishedName;
		}

		#endregion Public Interface
		#region Public Members
		public string RegKeyName
		{
			get;
			protected set;
		}
		public dsDomain oDomain
		{
			get;
			protected set;
		}
		public string DomainName
		{
			get;
			protected set;
		}
		public string OUPath
		{
			get;
			protected set;
		}
		public string OUDN
		{
			get;
			protected set;
		}
		public bool IsDomainInitialized
		{
			get;
			protected set;
		}

		public void UpdateDomain(dsDomain oDom)
		{
			// Calling again with the same initialized domain keeps the current OU; a different
			// domain resets the OU to the domain root.
			if ((oDomain == oDom) && IsDomainInitialized)
				return;
			// Cleared before the availability check, so a failing domain leaves this false while
			// oDomain still holds the previous domain.
			IsDomainInitialized = false;
			if (!oDom.bIsOK)
				throw new Exception("Domain is unavailable.");
			oDomain = oDom;
			DomainName = oDom.sDNSName;
			_sDefaultSearchLocation = oDom.sDistinguishedName;
			IsDomainInitialized = true;
			UpdateOU(_sDefaultSearchLocation);
		}

		public void UpdateOU(dsDomain oDom, DirectoryEntry oDE)
		{
			UpdateDomain(oDom);
			OUPath = oDE.Path;
			OUDN = Convert.ToString(oDE.Properties["distinguishedName"][0]);
		}

		public void UpdateOU(string dn)
		{
			// A null or empty DN is ignored and the current OU stays.
			if (string.IsNullOrEmpty(dn))
				return;
			if (null == oDomain)
				throw new Exception("Must set domain first.");
			OUDN = dn;
			OUPath = string.Format("LDAP://{0}/{1}", DomainName, dn);
		}

		public DirectoryEntry GetSearchRoot()
		{
			try
			{
				DirectoryEntry ret = new DirectoryEntry(OUPath);
				if (null != this.oDomain.ADConnection)
					oDomain.ADConnection.ApplyCredential(ret);
				// Forces a bind, so a bad location fails here and is rethrown with the cause as
				// inner exception.
				ret.RefreshCache(); 
				return ret;
			}
			catch (Exception exc)
			{
				throw new Exception(string.Format("Unable to use the specified location as the search root."), exc);
			}
		}

		public void Load(out string selectedDomain, out string selectedRootSearch)
		{
			selectedRootSearch = string.Empty;
			selectedDomain = string.Empty;
			
			try
			{
				// CreateSubKey creates the key if absent. Missing values fall back to the current
				// DomainName and OUDN, and any error is traced and leaves both outputs empty.
				using (Microsoft.Win32.RegistryKey objUserADKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GetRegPath()))
				{
					selectedDomain = Convert.ToString(objUserADKey.GetValue("domainName", DomainName));
					selectedRootSearch = Convert.ToString(objUserADKey.GetValue("searchRoot", OUDN));
				}
			}
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("Error occured while reading user previous search parameters.\r\n{0}", sxEventLog.GetExceptionDescription(exc)));
			}
		}

		public void Save(string sDomainName, string sOUDN)
		{
			// Unlike Load, registry errors propagate to the caller.
			using (Microsoft.Win32.RegistryKey objUserADKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GetRegPath()))
			{
				objUserADKey.SetValue("domainName", sDomainName);
				objUserADKey.SetValue("searchRoot", sOUDN);
			}
		}
		
		#endregion Public Members
		#region Protected Members
		private string GetRegPath()
		{
			// With the default RegKeyName this gives "Software\CalnoRix\ZalriVio\Preferences"
			// under HKEY_CURRENT_USER.
			return string.Format(@"{0}\{1}", Reg_User_Preferences, RegKeyName);
		}

		#endregion Protected Members

		#region Properties Members
        public bool IsDefaultSearchLocation
		{
			get
			{
				// Case-insensitive comparison with the domain-root DN; true while the OU has not
				// been narrowed below the domain.
				return string.Compare(_sDefaultSearchLocation, OUDN, true) == 0;
			}
		}
		#endregion Properties Members        
	}
    #endregion Public helper functions
}
