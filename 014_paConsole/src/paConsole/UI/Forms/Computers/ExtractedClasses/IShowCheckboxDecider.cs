using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI.Forms.Computers.ExtractedClasses
{
    /// <summary>
    /// Decides, for one edit mode of the computers tree, whether a record's node shows a checkbox.
    /// </summary>
    internal interface IShowCheckboxDecider
    {
        bool ShowCheckbox(paRepositoryRecord repositoryRecord);
    }
}
