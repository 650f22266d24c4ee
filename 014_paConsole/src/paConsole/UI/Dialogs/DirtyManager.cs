namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// Shared by the controls of one settings dialog: each reports its own changes here, and the
    /// dialog reads whether anything is left to apply.
    /// </summary>
    public class DirtyManager
    {
        public bool IsDirty { get; private set; }

        public void SetIsDirty(bool value)
        {
            IsDirty = value;
        }
    }
}
