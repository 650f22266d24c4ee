/*
 * Contract that compares a current and a new count and reports whether the change is significantly
 * above or below.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public interface ISignificantMarginIndicator
    {
        bool IsSignificantAbove(int currCount, int newCount);

        bool IsSignificantBelow(int currCount, int newCount);
    }
}
