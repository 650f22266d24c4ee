/*
 * A preview counter that draws a fixed sample curve instead of collected data, so severity
 * thresholds can be shown against a plausible graph. Either constructor sets the stress descriptor
 * that GetCounterStressDescriptor hands to the base class. The first constructor builds that
 * descriptor from the config's high and mid values. IsReverse does two things: it inverts the
 * threshold comparison and it swaps in a second sample curve.
 */
namespace paConsole.UI.CountersConfig
{
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Performance;
    using System;


    class PreviewCounter : PerfCounter
    {
        /// <summary>
        /// Returned unchanged by GetCounterStressDescriptor, so severity is judged against exactly
        /// these thresholds.
        /// </summary>
        CounterStressDescriptor stressDesc;
        public PreviewCounter(CalnoRix.ZalriVio.CounterConfig config)
        {
            // GetGraphPoints only checks this for zero; any nonzero value selects the ten-point
            // sample curve instead of the flat line.
            this._iHistoryLength = 3;
            stressDesc = new CounterStressDescriptor();
            stressDesc.SeverityBy = eCounterProperties.eCalculatedValue;
            // Crossing the high threshold maps to load value 2; crossing only the mid threshold
            // maps to 1.
            stressDesc.HighValue = new CounterThresholdDescriptor() { Enabled = true, LoadValue = 2, Threshold = config.SeverityHighValue };
            stressDesc.MidValue = new CounterThresholdDescriptor() { Enabled = true, LoadValue = 1, Threshold = config.SeverityMidValue };
        }

        public PreviewCounter(CounterStressDescriptor config)
        {
            this._iHistoryLength = 3;
            stressDesc = config;
        }

        protected override CounterStressDescriptor GetCounterStressDescriptor(out bool isInherited, out paTreeContainerEntityRecord definedOn)
        {
            isInherited = false;
            definedOn = null;
            return stressDesc;
        }

        public bool IsReverse { get; set; }

        /// <summary>
        /// Reversed mode swaps the operands, which flips the sign: value 10 against threshold 20
        /// gives 1 instead of -1, so lower values count as exceeding.
        /// </summary>
        public override int CompareThrsholdValue(double value, double threshold)
        {
            if (IsReverse)
                return threshold.CompareTo(value);
            else
                return (base.CompareThrsholdValue(value, threshold));
        }

        public override System.Drawing.PointF[] GetGraphPoints(System.Drawing.RectangleF diagram)
        {
            float iHeight = (float)diagram.Height;

            // An empty diagram gets no points, before any division by the width.
            if (diagram.Width == 0 || diagram.Height == 0)
                return new System.Drawing.PointF[] { };

            float fH = (float)diagram.Height * 0.75f; // We use 75 percent of the height, 100 percent is too high
            int iHistoryLength = _iHistoryLength;
            if (iHistoryLength == 0)
            {
                // A flat line along the diagram's height, not offset by diagram.Y.
                return new System.Drawing.PointF[] { new System.Drawing.PointF(0, iHeight), new System.Drawing.PointF(diagram.Width, iHeight) };
            }
            else
            {
                System.Drawing.PointF[] points = new System.Drawing.PointF[10];

                float[] values = new float[] { 
                    0f,
                    20f,
                    15f,
                    30f,
                    45f,
                    5f,
                    30,
                    35,
                    30,
                    60,
            
                };
                if (this.IsReverse)
                    values = new float[] { 
                        60f,
                        42f,
                        38,
                        40,
                        50,
                        65,
                        54,
                        72,
                        60,
                        20,

                    };

                // Nine gaps for ten points, so the last point lands on the right edge: width 90
                // gives x = 0, 10, …, 90.
                float fX = ((float)diagram.Width / 9);

                float currentX = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    // Sample values are percentages of fH measured from the top. With height 100,
                    // fH is 75, and a value of 20 gives y = 0.8 × 75 = 60 below diagram.Y.
                    float y = ((100 - values[i]) / 100) * fH;
                    var newPoint = new System.Drawing.PointF(currentX, diagram.Y + y);

                    currentX += fX;

                    points[i] = newPoint;
                }

                return points;

            }
        }
    }
}
