/*
 * Sets up the default properties for registry write requests: it adds an "IsRead" property set to
 * false ahead of the registry request defaults. Its completion behavior is inherited unchanged.
 */
using System;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryWriteRequestEventHandler : RegistryRequestsEventHandler
    {
        public RegistryWriteRequestEventHandler()
        {
        }

        /// <summary>
        /// Create the default fields.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var oProperties = new ActionPropertyBag();

            try
            {
                // IsRead separates read requests from write requests. Derived write handlers do
                // not define their own IsRead, so the merge in each of them keeps this one.
                var isRead = new ActionProperty("IsRead", ActionPropertyType.SByte, false, "Request read or write operation.");
                oProperties.AddOrEdit(isRead);

                // The value is set on the same property object that was just passed to AddOrEdit.
                isRead.SetValue(false);

                // Inherited registry request defaults fill in any name not already defined here.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oProperties.ContainsKey(oProp.Name.ToLower()))
                        oProperties.AddOrEdit(oProp);
                }
            }

            catch (Exception ex)
            {
                // A failure is traced as a warning, and the partly built bag is still returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during create propety bag for registry write request./r/nError: {ex.Message}");
            }

            return oProperties;
        }
    }
}
