/*
 * Defines two output shapes for trigger templates. The general one carries a Subject, and the
 * webhook one carries HttpHeaders in its place. Type is get-only with an initializer, so each
 * shape always reports its own fixed template type and callers cannot change it.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Data
{
    public class GeneralTriggerTemplateData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public TriggerTemplateType Type { get; } = TriggerTemplateType.General;
        public TriggerTemplateSource Source { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class WebHookTriggerTemplateData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public TriggerTemplateType Type { get; } = TriggerTemplateType.WebHook;
        public TriggerTemplateSource Source { get; set; }
        public string HttpHeaders { get; set; }
        public string Body { get; set; }
    }
}
