/*
 * Converts a contract TriggerTemplate into the output shape that matches its Type, so the template
 * cmdlets write objects with only the fields that type uses. General templates keep Subject, and
 * webhook templates expose the same Subject value under HttpHeaders. Any other type throws
 * NotSupportedException naming the type. The return type is object because the two shapes share no
 * base class.
 */
using System;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ZalriVio.PowerShell.User.Cmdlets.Triggers.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Extensions
{
    internal static class TriggerTemplateExtensions
    {
        public static object ToOutputTriggerTemplateData(this TriggerTemplate template)
        {
            switch (template.Type)
            {
                case TriggerTemplateType.General:
                    return new GeneralTriggerTemplateData
                    {
                        Id = template.Id,
                        Name = template.Name,
                        Source = template.Source,
                        Subject = template.Subject,
                        Body = template.Body
                    };
                case TriggerTemplateType.WebHook:
                    // The webhook header text is carried in the contract's Subject field; here it
                    // is exposed under the name HttpHeaders.
                    return new WebHookTriggerTemplateData
                    {
                        Id = template.Id,
                        Name = template.Name,
                        Source = template.Source,
                        HttpHeaders = template.Subject,
                        Body = template.Body
                    };
                default:
                    throw new NotSupportedException($"Trigger template type is not supported: {template.Type}");
            }
        }
    }
}
