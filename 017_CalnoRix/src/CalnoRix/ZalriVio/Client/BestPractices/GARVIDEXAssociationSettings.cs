using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
    /// <summary>
    /// A checklist's link to a GARVIDEX template, with the behaviours set on the link, keyed by
    /// its association id.
    /// </summary>
    [ConfigElementKey("AssociationId")]
    public class GARVIDEXAssociationSettings : IKeyedItem
    {
        public GARVIDEXAssociationSettings()
        {
            BehaviorsCollection = new KeyedConfigurationCollection<BPBehaviorSettings>();
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true)]
        public string AssociationId { get; set; }

        [ConfigAttribute]
        public string ChecklistId { get; set; }

        [ConfigAttribute]
        public string GARVIDEXSettingsId { get; set; }

        /// <summary>The association this link was inherited from, if any.</summary>
        [ConfigAttribute]
        public string ParentAssociation { get; set; }

        [ConfigElement(Category = "GarvidexAssociationBehaviors", IsCollection = true)]
        public KeyedConfigurationCollection<BPBehaviorSettings> BehaviorsCollection { get; set; }

        public string GetKey()
        {
            return AssociationId;
        }
    }
}
