/*
 * A stub component manager that only stores its Enabled flag; the notification and evaluation
 * methods do nothing, so Enabled changes only when it is set directly.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class UIComponentManagerAdapter : IUIComponentsManager
    {
        private bool _enabled;

        public UIComponentManagerAdapter()
        {
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public void EvaluateEnable()
        {
        }

        public void NotifyConfigurationLoaded()
        {
        }

        public void NotifyConfigurationUnloaded()
        {
        }
    }
}
