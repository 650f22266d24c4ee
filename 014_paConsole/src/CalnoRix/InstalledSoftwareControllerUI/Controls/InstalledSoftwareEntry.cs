/*
 * Holds the details of one program on one machine as plain strings; the constructor sets every
 * value, and each property reads or writes its own backing field with no checks or conversion.
 */
using System;
using System.Resources;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
	public class InstalledSoftwareEntry
	{
		private string _computer;
		private string _userName;
		private string _domain;
		private string _name;
		private string _exist;
		private string _version;
		private string _size;
		private string _installedOn;
		private string _source;
		private string _location;
		private string _uninstallString;
		private string _modifyString;
		private string _publisher;

		/// <summary>
		/// Arguments come in the same order as the properties below, and null is stored as given.
		/// </summary>
		public InstalledSoftwareEntry(string computer, string userName, string domain, string name,
			string exist, string version, string size, string installedOn, string source,
			string location, string uninstallString, string modifyString, string publisher)
		{
			this.Computer = computer;
			this.UserName = userName;
			this.Domain = domain;
			this.Name = name;
			this.Exists = exist;
			this.Version = version;
			this.Size = size;
			this.InstalledOn = installedOn;
			this.Source = source;
			this.Location = location;
			this.UninstallString = uninstallString;
			this.ModifyString = modifyString;
			this.Publisher = publisher;
		}

		public string Computer
		{
			get { return _computer; }
			set { _computer = value; }
		}

		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		public string Domain
		{
			get { return _domain; }
			set { _domain = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Backed by _exist and holds text, not a bool.
		/// </summary>
		public string Exists
		{
			get { return _exist; }
			set { _exist = value; }
		}

		public string Version
		{
			get { return _version; }
			set { _version = value; }
		}

		/// <summary>
		/// Size, like InstalledOn, is kept as text, so any ordering or comparison on it is by
		/// string.
		/// </summary>
		public string Size
		{
			get { return _size; }
			set { _size = value; }
		}

		public string InstalledOn
		{
			get { return _installedOn; }
			set { _installedOn = value; }
		}

		public string Source
		{
			get { return _source; }
			set { _source = value; }
		}

		public string Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// Stored verbatim; nothing here runs or parses the command.
		/// </summary>
		public string UninstallString
		{
			get { return _uninstallString; }
			set { _uninstallString = value; }
		}

		public string ModifyString
		{
			get { return _modifyString; }
			set { _modifyString = value; }
		}

		public string Publisher
		{
			get { return _publisher; }
			set { _publisher = value; }
		}
	}
}
