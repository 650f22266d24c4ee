namespace Auditing
{
    /// <summary>
    /// What an action answered: whether it succeeded and, if not, why. The auditing manager maps
    /// it to the audit entry's status and error message.
    /// </summary>
    public interface IActionResultValue
    {
        bool IsSuccess { get; }

        string ErrorDescription { get; }
    }
}
