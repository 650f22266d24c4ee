/*
 * Extends the base remote-control input mapping with elevatedCommandAllowed and hideWallPaper from
 * the input parameters. needApproval is copied only when the raw user parameters include it.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    public class RemoteControlEventHandlerAdmin : RemoteControlEventHandler
    {
        public RemoteControlEventHandlerAdmin()
        {
        }

        protected override void SetPropertyBagInputParams(UserInputEventArgs e, CalnoRix.ZalriVio.Instructions.RemoteControlInputParams inputParams)
        {
            base.SetPropertyBagInputParams(e, inputParams);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.elevatedCommandAllowed, inputParams.elevatedCommandAllowed);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.hideWallPaper, inputParams.hideWallPaper);

            Object needApprovalObj;
            // When needApproval is absent from the parameters, the bag keeps its existing value,
            // and the TrySetValue result is not acted on.
            if (e.Parameters.TryGetValue(RemoteControlProperties.needApproval, out needApprovalObj))
            {
                var setSuccess = e.Config.PropertyBag.TrySetValue(RemoteControlProperties.needApproval, needApprovalObj);
            }
        }
    }
}
