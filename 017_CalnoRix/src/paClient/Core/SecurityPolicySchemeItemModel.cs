/*
 * Holds display values for one security policy scheme item: an id, a title, and four placement
 * flags that callers set after construction.
 */
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace paClient.Core
{
	internal class SecurityPolicySchemeItemModel
	{
		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public bool OnlyFolder
		{
			get
			{
				return onlyFolder;
			}
			set
			{
				onlyFolder = value;
			}
		}

		public bool OnlyComputer
		{
			get
			{
				return onlyComputer;
			}
			set
			{
				onlyComputer = value;
			}
		}

		public bool OnlyRoot
		{
			get
			{
				return onlyRoot;
			}
			set
			{
				onlyRoot = value;
			}
		}

		public bool NotOnRoot
		{
			get
			{
				return notOnRoot;
			}
			set
			{
				notOnRoot = value;
			}
		}

		/// <summary>
		/// The constructor only stores the scheme item. Id and Title start null and the four flags
		/// start false until a caller sets them.
		/// </summary>
		public SecurityPolicySchemeItemModel(SecurityPolicySchemeItem schemeItem)
		{
			this.schemeItem = schemeItem;
		}

		private SecurityPolicySchemeItem schemeItem;

		private string id;

		private string title;

		private bool onlyFolder;

		private bool onlyComputer;

		private bool onlyRoot;

		private bool notOnRoot;
	}
}
