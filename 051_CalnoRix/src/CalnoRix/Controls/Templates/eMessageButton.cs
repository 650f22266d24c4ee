namespace CalnoRix.Controls.Templates
{
    /// <summary>The buttons an sxMessageBox shows.</summary>
    public enum eMessageButton
    {
        OK,
        OkCancel,
        YesNo,
        YesNoCancel
    }
}
