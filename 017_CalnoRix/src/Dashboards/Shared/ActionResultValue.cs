namespace Dashboards.Shared
{
    /// <summary>
    /// The result of a dashboard action on one machine.
    /// </summary>
    public class ActionResultValue : global::Auditing.IActionResultValue
    {
        public bool IsSuccess { get; set; }

        public string ErrorDescription { get; set; }

        /// <summary>
        /// The path (file, folder or key) the action was done on.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The service the action was on, for the services dashboard's results.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// The software the action was on, for the installed software dashboard's results.
        /// </summary>
        public string SoftwareName { get; set; }
    }
}
