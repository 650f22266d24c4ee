namespace Auditing
{
    /// <summary>
    /// An action's answer built from its own status when the action carries none.
    /// </summary>
    public class BasicActionResultValue : IActionResultValue
    {
        public bool IsSuccess { get; set; }

        public string ErrorDescription { get; set; }
    }
}
