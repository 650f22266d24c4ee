/*
 * Limits BeginInvoke monitoring to controls whose runtime type's namespace begins with
 * "Syncfusion", by overriding the base detector's per-control filter.
 */
using CalnoRix.General;
using System.Windows.Forms;

namespace GarmeRo
{
    public class SyncfusionBeginInvokeDetector : BeginInvokeDetector
    {
        public SyncfusionBeginInvokeDetector()
        {

        }
        protected override bool MonitorControlBeginInvokeExecution(Control ctrl)
        {
            var type = ctrl.GetType();
            var namespaceControl = type.Namespace;
            // Case-sensitive prefix match, so "Syncfusion.Windows.Forms" matches but "syncfusion"
            // does not.
            return namespaceControl.StartsWith("Syncfusion");
        }
    }
}
