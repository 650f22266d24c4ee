using CalnoRix.DrateVio.Lib.Rules;

namespace CalnoRix.DrateVio.Lib.Templates
{
    /// <summary>
    /// A check's template: its public settable properties are the parameters that rules compare,
    /// and it carries the rules it is scored by.
    /// </summary>
    public abstract class TemplateBase
    {
        protected TemplateBase()
        {
            RulesCollection = new GarvidexRulesCollection();
        }

        public GarvidexRulesCollection RulesCollection { get; set; }
    }
}
