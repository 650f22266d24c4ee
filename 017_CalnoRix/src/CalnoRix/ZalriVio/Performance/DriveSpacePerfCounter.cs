/*
 * A reverse-severity counter that reads drive details from its tag. Only after the base tag update
 * succeeds, it splits the tag on '@' into a label and an optional maximum scale.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public class DriveSpacePerfCounter : ReverseSeverityPerfCounter
    {
        private string _sLabel = "";

        public DriveSpacePerfCounter() : base()
        {
        }

        public string Label
        {
            get { return _sLabel; }
        }

        protected override bool UpdateTag(PerfData oPerf)
        {
            bool bUpdated = base.UpdateTag(oPerf);

            if (bUpdated)
            {
                /*
                    TAG Format should be \@ seperated.
                        Drive Letter:           E
                        MaxScale:               aa
                        Label:                  New LUN Label                                  E@aa@New%20LUN%20Label                                                  
                */
                if (oPerf.Tag != null)
                {
                    // With the tag "E@500", Label becomes "E" and MaxScale becomes 500. The tag
                    // "E" alone keeps the current MaxScale. A second part such as "12.5" is
                    // ignored, because it is parsed as a long.
                    string[] sLabelAndScale = oPerf.Tag.Split('@');
                    _sLabel = sLabelAndScale[0];

                    if (sLabelAndScale.Length > 1)
                    {
                        if (long.TryParse(sLabelAndScale[1], out long lScale))
                            MaxScale = lScale;
                    }

                }
            }
            return bUpdated;
        }
    }
}
