/*
 * Enum of expand modes. None is explicitly 0, so Stress is 1 and Score is 2.
 */
namespace CalnoRix.ZalriVio.Client.Config
{
    public enum ExpandType
    {
        None = 0,
        Stress ,
        Score
    }
}
