namespace CalnoRix.ZalriVio
{
    public class ActiveWindowRule
    {
        public string Title { get; set; }

        public ActiveWindowRuleType Type { get; set; }
    }
}
