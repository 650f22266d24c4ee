using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
    /// <summary>
    /// A GARVIDEX template's link under a checklist's association with a record, with the
    /// behaviours set on it for that record, keyed by its association id.
    /// </summary>
    [ConfigElementKey("AssociationId")]
    public class GARVIDEXRecordAssoication : IKeyedItem
    {
        public GARVIDEXRecordAssoication()
        {
            BehaviorsCollection = new KeyedConfigurationCollection<BPBehaviorSettings>();
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true)]
        public string AssociationId { get; set; }

        [ConfigAttribute]
        public string ChecklistAssociationId { get; set; }

        [ConfigAttribute]
        public string GarvidexId { get; set; }

        [ConfigElement(Category = "GarvidexRecordAssociationBehaviors", IsCollection = true)]
        public KeyedConfigurationCollection<BPBehaviorSettings> BehaviorsCollection { get; set; }

        public string GetKey()
        {
            return AssociationId;
        }
    }
}
