/*
 * Exposes read-only subject and body text and a parameter validation check.
 */
namespace paConsole.UI.IncidentTriggers.Templates
{
    public interface ITemplateEditor
    {
        string Subject { get; }
        string Body { get; }
        bool ValidateParameters();
    }
}
