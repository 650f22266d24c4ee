/*
 * Carries the latest record data for one association as a database update of type
 * AssociationOwnerFeed, addressed by the association's name.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
	internal partial class AssociationOwnerFeedDBUpdate : DBUpdate
	{
		private string _associationName;

		/// <summary>Backing field of LatestData.</summary>
		private ZalriVioRecordData I;

		/// <summary>
		/// Both values are set only here; their setters are private.
		/// </summary>
		public AssociationOwnerFeedDBUpdate(string associationName, ZalriVioRecordData latestData)
			: base()
		{
			LatestData = latestData;
			AssociationName = associationName;
		}

		public ZalriVioRecordData LatestData
		{
			get
			{
				return I;
			}
			private set
			{
				I = value;
			}
		}

		public string AssociationName
		{
			get
			{
				return _associationName;
			}
			private set
			{
				_associationName = value;
			}
		}

		/// <summary>
		/// The association name doubles as the table name, so each association is addressed like
		/// its own table.
		/// </summary>
		public override string TableName => AssociationName;

		public override DBUpdateType UpdateType => DBUpdateType.AssociationOwnerFeed;
	}
}
