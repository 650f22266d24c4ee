/*
 * Three toolbar operations stored as uint, numbered 0 to 2.
 */
namespace paConsole.UI
{
  public enum eToolBarGARVIDEXOperations : uint
  {
    AddGARVIDEX,
    ManageChecklist,
    ManageGARVIDEX,
  }
}
