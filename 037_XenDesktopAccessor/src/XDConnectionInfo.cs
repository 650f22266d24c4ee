/*
 * Holds a UUID string and a display name for one connection; both start null and are set only
 * through plain properties.
 */
namespace XenDesktopAccessor
{
    public class XDConnectionInfo
    {
        private string _uuid;
        private string _name;

        public XDConnectionInfo()
        {
        }

        public string UUID
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
