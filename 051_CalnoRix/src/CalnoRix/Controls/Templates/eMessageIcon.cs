namespace CalnoRix.Controls.Templates
{
    /// <summary>The icon an sxMessageBox shows beside its message.</summary>
    public enum eMessageIcon
    {
        Information,
        Question,
        Warning,
        Error
    }
}
