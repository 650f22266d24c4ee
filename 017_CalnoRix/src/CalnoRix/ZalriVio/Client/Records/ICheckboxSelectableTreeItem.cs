/*
 * A single settable flag for whether a tree item's checkbox is shown.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public interface ICheckboxSelectableTreeItem
    {
        bool CheckboxDisplayed { get; set; }
    }
}
