/*
 * Shows an email template ID in audit output as the template's name, taken from the manager that
 * the accessor returns.
 */
using System;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Client
{
    public class TemplateIdTranslator : AuditValTranslator
    {
        private readonly Func<EmailTemplateManager> m_emailManagerAccessor;

        /// <summary>
        /// No configuration is passed to the base translator.
        /// </summary>
        public TemplateIdTranslator(Func<EmailTemplateManager> emailManagerAccessor) : base(null)
        {
            m_emailManagerAccessor = emailManagerAccessor;
        }

        public override object GetVal(object val)
        {
            if (val == null)
                return string.Empty;
            try
            {
                string templateId = val.ToString();
                // The accessor runs on every call, so the manager current at that moment is used.
                var manager = m_emailManagerAccessor();
                var template = manager.GetTemplateById(templateId);
                return template.Name;
            }
            catch
            {
                // Any exception while resolving the template falls back to the raw ID text.
                return val.ToString();
            }
        }
    }
}
