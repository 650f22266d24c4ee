/*
 * Eagerly created singleton that holds a 15000 ms command timeout and a 10-minute penalty length;
 * the internal setters let only this assembly change them.
 */
namespace XenDesktopAccessor
{
    public class ConfigEncap
    {
        private static readonly ConfigEncap instance = new ConfigEncap();
        private ConfigEncap()
        {
            TimeoutinMilliSeconds = 15000; //default time out is 15s
            TimeOutPaneltyInMinutes = 10;
        }
        public static ConfigEncap Instance { get { return instance; } }
        public int TimeoutinMilliSeconds { get; internal set; }
        public int TimeOutPaneltyInMinutes { get; internal set; }
    }
}
