namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// What the object picker dialog offers and how it returns the selection.
    /// </summary>
    public class ObjectPickerSettings
    {
        public ObjectPickerScopeType Scope { get; set; }

        public ObjectPickerScopeOptions ScopeOptions { get; set; }

        public ObjectPickerUplevelFilter UpLevelFilter { get; set; }

        public ObjectPickerDownlevelFilter DownLevelFilter { get; set; }

        public bool MultiSelect { get; set; }

        public bool SkipTargetComputerDCCheck { get; set; }
    }
}
