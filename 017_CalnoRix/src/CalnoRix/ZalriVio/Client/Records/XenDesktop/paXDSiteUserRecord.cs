using System;
using CalnoRix.Collections;

using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;


namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
	/// <summary>
	/// User record from XenDesktop database view.
	/// </summary>
	public class paXDSiteUserRecord: paXDResourceRecord
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="p">Creation parameters (Columns from database).</param>
		public paXDSiteUserRecord ( XDSiteUserRecordCreationParam p ): base ( p )
		{
		}

		/// <summary>
		/// Entity type
		/// </summary>
		public override eEntityType EntityType
		{
			get
			{
				// Fixed per class, so every site user row reports the same entity type whatever
				// its columns hold.
				return eEntityType.XDSiteUser;
			}
		}
		
		/// <summary>
		/// String representaion of identity
		/// </summary>
		public override string Identity
		{
			get
			{
				// Convert.ToString turns a null account value into an empty string, so the
				// identity still reads "XD siteuser: " with nothing after it instead of throwing.
				return "XD siteuser: " + Convert.ToString ( Properties [ "Account" ].Value );
			}
		}
	}
}
