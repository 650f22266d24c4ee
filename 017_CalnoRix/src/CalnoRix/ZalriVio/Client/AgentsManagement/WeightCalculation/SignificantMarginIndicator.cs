/*
 * Decides whether a change from a current count to a new count is a significant rise or fall,
 * using percentage margins read once from the regulator config at construction. A change where
 * both counts are 16 or less is never significant, except a rise from zero.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public class SignificantMarginIndicator : ISignificantMarginIndicator
    {
        private readonly IWeightRegulatorConfigProvider weightDataProvider;

        public SignificantMarginIndicator(IWeightRegulatorConfigProvider weightDataProvider)
        {
            this.weightDataProvider = weightDataProvider;
            Initialize();
        }

        private double marginAbove;
        private double marginBelow;
        private const int SmallCountMargin = 16;
        private void Initialize()
        {
            // Config values are percents, so 30 becomes 0.3. Later config changes are not picked
            // up.
            marginAbove = weightDataProvider.ProvideData().SignificantMarginAbove / 100.0;
            marginBelow = weightDataProvider.ProvideData().SignificantMarginBelow / 100.0;
        }

        public bool IsSignificantAbove(int currCount, int newCount)
        {
            if (currCount == 0)
                return newCount > 0;
            // Example with marginAbove 0.3: going from 20 to 26 gives 0.3, which is significant.
            // Going from 10 to 15 gives 0.5, but both counts are at most 16, so it is not
            // significant.
            if ((double)(newCount - currCount)/currCount >= marginAbove)
            {
                return !IsSmallMargin(currCount, newCount);
            }
            else
            {
                return false;
            }
        }

        public bool IsSignificantBelow(int currCount, int newCount)
        {
            if (currCount == 0)
                return false;
            return (double)(currCount - newCount)/currCount >= marginBelow && !IsSmallMargin(currCount, newCount);
        }

        private bool IsSmallMargin(int currCount, int newCount)
        {
            return currCount <= SmallCountMargin && newCount <= SmallCountMargin;
        }
    }
}
