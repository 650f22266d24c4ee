namespace CalnoRix.Core
{
    /// <summary>
    /// A tree item's exclusion from monitoring as the audit log names it: taken from the parent
    /// folder, excluded, or not excluded (the stored numbers 0, 1 and 2).
    /// </summary>
    public enum InheritYesNo
    {
        Inherit,
        Yes,
        No
    }
}
