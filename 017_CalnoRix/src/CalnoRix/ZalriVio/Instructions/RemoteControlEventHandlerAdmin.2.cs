using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System.Security.Principal;
using System.CodeDom.Compiler;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The Admin Remote control action.
    /// </summary>
    public class RemoteControlEventHandlerAdmin : RemoteControlEventHandler
    {
     
        public RemoteControlEventHandlerAdmin() : base()
        {
        }


        /// <summary>
        /// Sets the input parameters to the property bag. 
        /// </summary>
        /// <param name="e">the <see cref="UserInputEventArgs"/></param>
        /// <param name="inputParams">the input parameters of the action.</param>
        protected override void SetPropertyBagInputParams(UserInputEventArgs e, RemoteControlInputParams inputParams)
        {
            // The base call runs first because it forces elevatedCommandAllowed to false,
            // needApproval to true and hideWallPaper to true; the lines below then overwrite those
            // with the admin's input.
            base.SetPropertyBagInputParams(e, inputParams);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.elevatedCommandAllowed, inputParams.elevatedCommandAllowed);
            e.Config.PropertyBag.TrySetValue(RemoteControlProperties.hideWallPaper, inputParams.hideWallPaper);
            // needApproval is only overwritten when the caller supplied it; otherwise the base
            // default of true stays in place.
            if ((e.Parameters).TryGetValue(RemoteControlProperties.needApproval, out var _val))
            {
                e.Config.PropertyBag.TrySetValue(RemoteControlProperties.needApproval, _val);
                return;
            }
        }
    }
}
