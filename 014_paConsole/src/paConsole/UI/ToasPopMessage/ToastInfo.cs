namespace paConsole.UI.ToasPopMessage
{
    /// <summary>
    /// What a toast message shows: a header, a short text for its label and the full text for its
    /// "more info" box, and whether it tells of a success or a warning.
    /// </summary>
    public class ToastInfo
    {
        /// <summary>
        /// Without a short text the label shows the full text.
        /// </summary>
        public ToastInfo(string header, string description, string limitedDescription, bool success)
        {
            Header = header;
            Description = description;
            LimitedDescription = limitedDescription ?? description ?? string.Empty;
            Success = success;
        }

        public string Header { get; private set; }

        public string Description { get; private set; }

        public string LimitedDescription { get; private set; }

        public bool Success { get; private set; }

        public bool Warning { get; set; }
    }
}
