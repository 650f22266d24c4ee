/*
 * Filter subject and match type for collections; Unknown is 0 in both.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum ObviNexCollectionFilterSubject
    {
        Unknown = 0,
        DeliveryGroups = 1
    }

    public enum ObviNexCollectionFilterType
    {
        Unknown = 0,
        Wildcard = 1,
        Regex = 2
    }
}
