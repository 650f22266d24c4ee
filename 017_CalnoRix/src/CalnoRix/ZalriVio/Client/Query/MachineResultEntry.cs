/*
 * Holds the display data for one resolved machine, plus a collection that returns those records
 * sorted by name. A ResultMachineInfo is filled either from a directory SearchResult, reading
 * single-valued attributes through MakePropertyText, or by setting its properties directly, as
 * ResolveMachineEntry.ToResultMachineInfo does. The Image property picks one of two shared icons
 * based on IsNotFullySupportedLinux.
 */
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing;

namespace CalnoRix.ZalriVio.Client.Query
{
    public class ResultMachineInfo
    {
        public ResultMachineInfo() : base() 
        {
            // Only Description gets a non-null default; the other string properties stay null
            // until set.
            Description = string.Empty;
        }

        public ResultMachineInfo(SearchResult oSR, string domainDnsName) : this()
        {
            Name = MakePropertyText(oSR, "name");
            FQDN = MakePropertyText(oSR, "dNSHostName");
            Description = MakePropertyText(oSR, "description");
            // Computer account names end in '$', which is trimmed so that NetBios holds the bare
            // host name; for example "SRV01$" becomes "SRV01". TrimEnd removes every trailing '$',
            // not just one.
            NetBios = MakePropertyText(oSR, "samAccountName").TrimEnd(new char[] { '$' });
            OperatingSystemName = MakePropertyText(oSR, "operatingSystem");
            DomainDnsName = domainDnsName;
        }

        /// <summary>
        /// Static, so every instance shares one Image object per icon, loaded once when the type
        /// initializes.
        /// </summary>
        internal static readonly Image ComputerIcon = ClientResources.Computer16;
        internal static readonly Image PendingIcon = ClientResources.Pending;

        public Image Image 
        { 
            get 
            {
                if (IsNotFullySupportedLinux)
                    return PendingIcon;
                
                return ComputerIcon; 
            } 
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string fqdn;
        public string FQDN
        {
            get { return fqdn; }
            set { fqdn = value; }
        }

        private string netBios;
        public string NetBios
        {
            get { return netBios; }
            set { netBios = value; }
        }

        private string domainDnsName;
        public string DomainDnsName
        {
            get { return domainDnsName; }
            set { domainDnsName = value; }
        }

        private string operatingSystemName;
        public string OperatingSystemName
        {
            get { return operatingSystemName; }
            set { operatingSystemName = value; }
        }

        private string description;
        public string Description 
        {
            get { return description; }
            set { description = value; }
        }

        private bool isNotFullySupportedLinux;
        public bool IsNotFullySupportedLinux
        {
            get { return isNotFullySupportedLinux; }
            set { isNotFullySupportedLinux = value; }
        }

        /// <summary>
        /// Returns the attribute's first value as a string, or an empty string when the attribute
        /// is absent or has no values, so the SearchResult constructor never stores null in these
        /// fields.
        /// </summary>
        private string MakePropertyText(SearchResult sr, string propName)
        {
            string result = "";
            if (sr.Properties[propName] != null)
                if (sr.Properties[propName].Count > 0)
                    return Convert.ToString(sr.Properties[propName][0]);
            return result;
        }
     }

    // Collection that holds results
    public class ResultMachineInfoCollection : System.Collections.ObjectModel.Collection<ResultMachineInfo>
    {
        public ResultMachineInfoCollection() : base() { }

        public ResultMachineInfo[] GetItemsSorted()
        {
            // Sorts a copy, so the collection's own order stays as inserted; names compare
            // case-insensitively, so "alpha" sorts before "Beta".
            List<ResultMachineInfo> list = new List<ResultMachineInfo>();
            list.AddRange(this);
            list.Sort((ResultMachineInfo first, ResultMachineInfo second) =>
                new System.Collections.CaseInsensitiveComparer().Compare(first.Name, second.Name));

            return list.ToArray();
        }
     }

    // Event args
    public class MachineDoubleClickEventArgs : EventArgs
    {
        private ResultMachineInfo machine;

        public MachineDoubleClickEventArgs() : base() { }

        public ResultMachineInfo Machine
        {
            get { return machine; }
            set { machine = value; }
        }
    }
}
