/*
 * Pairs a ZalriVio counter-property enum value with the text shown for it, so that a combo box can
 * bind Value as its value and DisplayName as its label.
 */
namespace paConsole.UI.StressSettings
{
    public class CounterProperties
    {
        public CounterProperties(ZalriVio.Common.Enums.CounterProperties counterProperties)
        {
            Value = counterProperties;
        }

        public ZalriVio.Common.Enums.CounterProperties Value { get; set; }

        public string DisplayName
        {
            get
            {
                switch (Value)
                {
                    case ZalriVio.Common.Enums.CounterProperties.CurrentValue:
                        return "Current value";
                    case ZalriVio.Common.Enums.CounterProperties.Max:
                        return "Max";
                    case ZalriVio.Common.Enums.CounterProperties.Min:
                        return "Min";
                    case ZalriVio.Common.Enums.CounterProperties.MaxInHistory:
                        return "Max in history";
                    case ZalriVio.Common.Enums.CounterProperties.Avarage:
                        return "Average";
                    case ZalriVio.Common.Enums.CounterProperties.AverageInHistory:
                        return "Average in history";
                    case ZalriVio.Common.Enums.CounterProperties.Default:
                        return "Default";
                }

                // Reached for any enum value the switch does not list, which then shows as a blank
                // entry.
                return string.Empty;
            }
        }
    }
}
