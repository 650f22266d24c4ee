/*
 * A stub component manager that keeps an Enabled flag and ignores the configuration load, unload
 * and enable-evaluation calls.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class DefaultStressManger : IUIComponentsManager
    {
        private bool _enabled;

        public DefaultStressManger()
        {
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public void NotifyConfigurationLoaded() { }

        public void NotifyConfigurationUnloaded() { }

        public void EvaluateEnable() { }
    }
}
