/*
 * Names of counter properties that can change, numbered by position from AddThreshold 0 to
 * AlertsSettings 11.
 */
namespace paConsole.UI.StressSettings
{
    public enum CounerChangedPropertyName
    {
        AddThreshold,
        RemoveThreshold,
        AddFilter,
        RemoveFilter,
        AddCounter,
        RemoveCounter,
        Threshold,
        Duration,
        Load,
        SevirtyBy, 
        Error,
        AlertsSettings
    }
}
