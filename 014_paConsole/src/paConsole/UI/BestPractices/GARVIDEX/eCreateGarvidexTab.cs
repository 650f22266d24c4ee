/*
 * Indexes five tabs, SelectCategory through SetName, with explicit values 0 to 4.
 */
namespace paConsole.UI.BestPractices.GARVIDEX
{
  public enum eCreateGarvidexTab
  {
    SelectCategory = 0,
    SetProperties = 1,
    SetRules = 2,
    Behaviors = 3,
    SetName = 4,
  }
}
