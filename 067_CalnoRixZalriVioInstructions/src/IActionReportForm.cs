namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A form that reports an action's progress; it is hidden rather than closed while it is
    /// still busy.
    /// </summary>
    public interface IActionReportForm
    {
        bool IsFormBusy { get; }

        bool IsHidden { get; set; }
    }
}
