/*
 * Root settings object holding checklist associations in a keyed configuration collection under
 * the "ChecklistAssociation" category; Default builds a new empty instance on each access.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
	public class BPSettings
	{
		public BPSettings()
		{
			ChecklistAssociationCollection = new KeyedConfigurationCollection<ChecklistAssociation>();
		}

		[ConfigElement( Category = "ChecklistAssociation", IsCollection = true )]
		public KeyedConfigurationCollection<ChecklistAssociation> ChecklistAssociationCollection { get; set; }

		public static BPSettings Default { get { return new BPSettings(); } }
	}
}
