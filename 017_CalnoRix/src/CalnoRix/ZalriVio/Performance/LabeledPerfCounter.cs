/*
 * A counter whose '@'-separated tag carries a display label and an optional maximum scale. Both
 * UpdateTag overloads parse it again only after the base reports the tag was updated and the new
 * tag is not null.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public class LabeledPerfCounter : PerfCounter
    {
        private string _sLabel = string.Empty;

        public LabeledPerfCounter() : base()
        {
        }

        /// <summary>
        /// The setter is private, so Label changes only through tag parsing.
        /// </summary>
        public string Label { get => _sLabel; private set => _sLabel = value; }

        public override bool UpdateTag(string str)
        {
            bool bUpdated = base.UpdateTag(str);

            if (bUpdated)
            {
                if (str != null)
                {
                    this.UpdateLabelWithScale();
                }
            }
            return bUpdated;
        }

        protected override bool UpdateTag(PerfData oPerf)
        {
            bool bUpdated = base.UpdateTag(oPerf);

            if (bUpdated)
            {
                if (oPerf.Tag != null)
                {
                    this.UpdateLabelWithScale();
                }
            }
            return bUpdated;
        }

        private void UpdateLabelWithScale()
        {
            string[] sLabelAndScale = this.Tag.Split('@');
            Label = sLabelAndScale[0];

            if (sLabelAndScale.Length > 1 &&
                float.TryParse(sLabelAndScale[1], out float fScale))
            {
                MaxScale = fScale;
            }
        }
    }
}
