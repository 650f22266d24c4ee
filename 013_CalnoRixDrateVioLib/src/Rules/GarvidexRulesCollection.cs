using System.Collections.Generic;

namespace CalnoRix.DrateVio.Lib.Rules
{
    /// <summary>
    /// The evaluation rules of a check.
    /// </summary>
    public class GarvidexRulesCollection : List<GarvidexRule>
    {
    }
}
