namespace CalnoRix.ZalriVio
{
    public class BrowserURLRule
    {
        public string URL { get; set; }

        public BrowserURLRuleType Type { get; set; }

        public int Value { get; set; }
    }
}
