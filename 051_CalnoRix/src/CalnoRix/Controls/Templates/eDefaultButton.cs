namespace CalnoRix.Controls.Templates
{
    /// <summary>The button of an sxMessageBox that has the focus when it opens.</summary>
    public enum eDefaultButton
    {
        OK,
        Cancel,
        Yes,
        No
    }
}
