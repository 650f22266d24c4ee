/*
 * Mutable bandwidth setting: a flag for whether a limit applies and the rate in kilobytes per
 * second.
 */
namespace CalnoRix.ZalriVio.Client.Throttling
{
    public class ThrottleInfo
    {
        private bool _bIsLimited;
        private int _KBPerSecond;
        public ThrottleInfo()
        {
        }

        /// <summary>
        /// Each read returns a new instance, so changing one caller's copy does not affect the
        /// default or other holders. The 100 KB/s rate is stored but unused while IsLimited is
        /// false.
        /// </summary>
        public static ThrottleInfo Default
        {
            get
            {
                ThrottleInfo newInfo = new ThrottleInfo()
                {
                    IsLimited = false,
                    KBPerSecond = 100,
                };
                return newInfo;
            }
        }

        public bool IsLimited
        {
            get { return _bIsLimited; }
            set { _bIsLimited = value; }
        }
        public int KBPerSecond
        {
            get { return _KBPerSecond; }
            set { _KBPerSecond = value; }
        }

    }
}
