/*
 * Client option enums with explicit values. The member with value 0 is each enum's default: None,
 * Mail, Show, CounterFormatter, UIThread and OnlyWhenMinimized. Values are explicit, so reordering
 * members keeps their numbers.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum ActionSiteType
    {
        None = 0,
        OrganizationSite = 1,
        ServerSite = 2,
        UserInteractive = 3
    }

    public enum AlertType
    {
        Mail = 0,
        SMS = 1
    }

    public enum CommitChangesDialogOptions
    {
        Show = 0,
        DontShow = 1
    }

    /// <summary>
    /// Values run from 0 through 16 with no gaps.
    /// </summary>
    public enum CounterFormmaterName
    {
        CounterFormatter = 0,
        RatioCounterFormatter = 1,
        DriveSpaceCounterFormatter = 2,
        LabeledCounterFormatter = 3,
        SeverityLevelCounterFormatter = 4,
        ScoringCounterFormatter = 5,
        TimeSpanCounterFormatter = 6,
        CleanLabeledCounterFormatter = 7,
        ReveresedCleanLabeledCounterFormatter = 8,
        StrightRatioCounterFormatter = 9,
        MBCounterFormatter = 10,
        DaysCounterFormatter = 11,
        ValueTagFormat = 12,
        TagOnlyFormat = 13,
        ConfigurableSeverityLevelCounterFormatter = 14,
        CurrencyCounterFormatter = 15,
        ExpirationDays = 16
    }

    public enum DBThreadingOptions
    {
        UIThread = 0,
        DeticatedDBThread = 1
    }

    /// <summary>
    /// The default value, 0, is OnlyWhenMinimized, not Never.
    /// </summary>
    public enum DisplayTrayAlerts
    {
        OnlyWhenMinimized = 0,
        Never = 1,
        Always = 2
    }
}
