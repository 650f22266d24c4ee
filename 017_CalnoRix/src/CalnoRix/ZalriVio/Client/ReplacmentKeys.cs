/*
 * Pairs an old key with a new key and an IKeyedItem held in Presets. All three start null and are
 * plain get/set properties with no checks.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class ReplacmentKeys
    {
        private string _OldKey = null;
        private string _NewKey = null;
        private IKeyedItem _Presets = null;

        public ReplacmentKeys()
        { }

        public string OldKey
        {
            get { return _OldKey; }
            set { _OldKey = value; }
        }

        public string NewKey
        {
            get { return _NewKey; }
            set { _NewKey = value; }
        }

        public IKeyedItem Presets
        {
            get { return _Presets; }
            set { _Presets = value; }
        }
    }
}
