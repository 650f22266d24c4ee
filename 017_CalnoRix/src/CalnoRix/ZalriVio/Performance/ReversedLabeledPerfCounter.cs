/*
 * A reverse-severity counter that parses its tag like the labeled counters. After a successful
 * base tag update, the text before the first '@' becomes Label and a float after it becomes
 * MaxScale.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public class ReversedLabeledPerfCounter : ReverseSeverityPerfCounter
    {
        private string _sLabel = "";

        public ReversedLabeledPerfCounter() : base()
        {
        }

        public string Label
        {
            // Read-only from outside, because only the UpdateTag override writes the field.
            get { return _sLabel; }
        }

        protected override bool UpdateTag(PerfData oPerf)
        {
            bool bUpdated = base.UpdateTag(oPerf);

            if (bUpdated)
            {
                /*
                    TAG Format should be \@ seperated.
                        Processer:              Processer Core
                        MaxScale:               aa
                        Label:                  New Label                                  E@aa@New%20Label                                                  
                */
                if (oPerf.Tag != null)
                {
                    string[] sLabelAndScale = oPerf.Tag.Split('@');
                    _sLabel = sLabelAndScale[0];

                    if (sLabelAndScale.Length > 1)
                    {
                        if (float.TryParse(sLabelAndScale[1], out float fScale))
                            MaxScale = fScale;
                    }
                }
            }
            return bUpdated;
        }
    }
}
