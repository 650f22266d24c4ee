using System;
using CalnoRix.Collections;

using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
	/// <summary>
	/// User record from XenDesktop database view.
	/// </summary>
	public class paXDUserRecord : paXDResourceRecord
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="p">Record parameters (Columns from database).</param>
		public paXDUserRecord ( XDUserRecordCreationParam p ) : base ( p )
		{
		}

		/// <summary>
		/// Entity type
		/// </summary>
		public override eEntityType EntityType
		{
			get
			{
				// Constant for all rows; the prefix in Identity tells users apart from site users.
				return eEntityType.XDUser;
			}
		}
		
		/// <summary>
		/// String representaion of identity
		/// </summary>
		public override string Identity
		{
			get
			{
				// A null account yields just "XD user: ", because Convert.ToString maps null to an
				// empty string.
				return "XD user: " + Convert.ToString ( Properties [ "Account" ].Value );
			}
		}
	}
}
