/*
 * Designer for PanelHost: after base setup, it exposes the Content and Legend panels as named
 * design surfaces so controls can be dropped into each.
 */
#region

using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

#endregion

namespace Dashboards.GUI
{
    public class PanelHostDesigner : ParentControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            // The type check skips the cast when the designer is attached to any other control.
            if (Control is PanelHost)
            {
                EnableDesignMode(((PanelHost) Control).Content, "Content");
                EnableDesignMode(((PanelHost) Control).Legend, "Legend");
            }
        }
    }
}
