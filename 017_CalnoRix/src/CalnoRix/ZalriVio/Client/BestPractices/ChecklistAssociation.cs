/*
 * Links a record to a checklist, with nested behavior settings and record associations kept in
 * keyed collections that the constructor creates empty. Its key is built from RecordId and
 * ChecklistId, both marked as required collection keys.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
	public class ChecklistAssociation : IKeyedItem
	{
		public ChecklistAssociation()
		{
			BehaviorsCollection = new KeyedConfigurationCollection<BPBehaviorSettings>();
			GARVIDEXAssociationCollection = new KeyedConfigurationCollection<GARVIDEXRecordAssoication>();
		}

		[ConfigAttribute( NotNull = true, IsCollectionKey = true )]
		public string RecordId { get; set; }
		[ConfigAttribute( NotNull = true, IsCollectionKey = true )]
		public string ChecklistId { get; set; }
		[ConfigElement( Category = "ChecklistAssociationBehaviors", IsCollection = true )]
		public KeyedConfigurationCollection<BPBehaviorSettings> BehaviorsCollection { get; set; }
		[ConfigAttribute]
		public string InheritId { get; set; }
		[ConfigElement( Category = "GarvidexRecordAssociation", IsCollection = true )]
		public KeyedConfigurationCollection<GARVIDEXRecordAssoication> GARVIDEXAssociationCollection { get; set; }

		public string GetKey()
		{
			// ToString on a null RecordId or ChecklistId throws, so both must be set before the
			// key is read.
			return GetChecklistAssociationKey( RecordId.ToString(), ChecklistId.ToString() );
		}

		/// <summary>
		/// Joins the ids with one backslash, e.g. record "R1" and checklist "C2" give "R1\C2".
		/// </summary>
		public static string GetChecklistAssociationKey( string recordId, string checklistId )
		{
			return string.Format( "{0}\\{1}", recordId.ToString(), checklistId.ToString() );
		}
	}
}
