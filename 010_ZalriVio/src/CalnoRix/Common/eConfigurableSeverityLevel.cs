/*
 * Configurable severity levels: NA is -1, then Critical 1 rising to Good 4.
 */
namespace CalnoRix.Common
{
    public enum eConfigurableSeverityLevel : int
    {
        NA = -1,        
        Critical = 1,
        Poor,
        Average,
        Good,
    }
}
