/*
 * An enum with four values naming a source: Tree, Ribbon, Grid and Other.
 */
namespace paConsole.UI.Wizards
{
	public enum eAddComputerSource { Tree, Ribbon, Grid, Other }
}
