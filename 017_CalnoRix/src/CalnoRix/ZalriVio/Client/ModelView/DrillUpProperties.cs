/*
 * Plain settable holder for drill-up state: whether drill-up mode is on, which entity type to
 * show, and whether drill-up should be applied. No logic links the three values.
 */
namespace CalnoRix.ZalriVio.Client.ModelView
{
    public class DrillUpProperties
    {
        private bool _isDrillUpMode;
        private eEntityType _toView;
        private bool _shouldApplyDrillUp;
        public DrillUpProperties() { }
        public bool IsDrillUpMode
        {
            get { return _isDrillUpMode; }
            set { _isDrillUpMode = value; }
        }
        public eEntityType ToView
        {
            get { return _toView; }
            set { _toView = value; }
        }
        public bool ShouldApplyDrillUp
        {
            get { return _shouldApplyDrillUp; }
            set { _shouldApplyDrillUp = value; }
        }
    }
}
