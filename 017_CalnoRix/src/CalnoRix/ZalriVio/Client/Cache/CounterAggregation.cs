/*
 * Aggregates one counter's readings into per-cycle samples of min, max, last and a time-weighted
 * average. Append feeds in readings, GetSample closes the open time segment and builds a
 * CounterSample, and MarkAsDisconnected marks the next segment as disconnected time. These methods
 * share NATime as the start of the open segment, while weightAVG, NAValue and techNaTime build up
 * value-time, NA time and disconnected time. When CycleCount differs from sampleID, Append resets
 * the frame before using the reading, and GetSample resets it after building the sample.
 */
using System;
using System.Diagnostics;
using log4net;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.Cache
{
    public class CounterAggregation
    {
        private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// last is the value held since NATime; min and max cover the values whose segments have
        /// been closed in this frame; prevValue is last as of the previous GetSample.
        /// </summary>
        private float last, min, max, prevValue;
        /// <summary>
        /// weightAVG sums value times duration; NAValue sums time spent after the tag switched to
        /// NA.
        /// </summary>
        private double weightAVG, NAValue;
        private long NATime;
        private uint sampleID;
        /// <summary>
        /// didHD charges the open segment to techNaTime; inNAMode makes the next updateMinMax
        /// overwrite min.
        /// </summary>
        private bool valueChanged, didHD, recentlyWentToNA, inNAMode;

        private ZalriVioFieldDescriptor field;

        private string prevTag;

        private double techNaTime;

        private bool naEnableMode;
        private bool zeroAccepted;

        public CounterAggregation(FieldActivitySettings fieldActivitySettings, IActivityStateElapsed state, PerfData counter)
        {
            field = fieldActivitySettings.Field;
            naEnableMode = fieldActivitySettings.NAEnableMode;
            zeroAccepted = fieldActivitySettings.ZeroNotAccepted;
            if (counter != null)
            {
                last = counter.fCurrentValue;
                prevTag = counter.Tag;
            }

            // A semi-NA tag is treated as plain NA when the frame starts.
            if (String.Compare(SpeicialTags.SEMI_NA_TAG, prevTag) == 0)
                prevTag = PerfData.NA.Tag;

            min = max = last;
            sampleID = state.CycleCount;
            valueChanged = false;
            inNAMode = String.Compare(PerfData.NA.Tag, prevTag) == 0 && naEnableMode;
            weightAVG = 0;
            techNaTime = state.Elapsed;
            NATime = state.Elapsed;
        }

        /// <summary>
        /// Refreshes settings, then charges time since NATime to techNaTime if disconnected, or
        /// else to weightAVG at last; on a new cycle NATime becomes 0, so the whole Elapsed is
        /// charged.
        /// </summary>
        public void Update(FieldActivitySettings fieldActivitySettings, IActivityStateElapsed state, PerfData counter)
        {
            field = fieldActivitySettings.Field;
            naEnableMode = fieldActivitySettings.NAEnableMode;

            if (counter != null)
            {
                last = counter.fCurrentValue;
                prevTag = counter.Tag;
            }
            var currSampleID = state.CycleCount;
            if (sampleID != currSampleID)//we are in a new cycle
                NATime = 0;
            sampleID = currSampleID;
            var elapsed = state.Elapsed - NATime;

            if (didHD)
            {
                techNaTime += elapsed;
                didHD = false;
            }
            else
                weightAVG += last * elapsed;

            NATime = state.Elapsed;
        }
        /// <summary>
        /// Closes the open segment with the current value, then flags the following segment as
        /// disconnected.
        /// </summary>
        private void MarkHD(long elapsed)
        {
            updateAccumulationWorker(elapsed, last);
            didHD = true;
        }
        /// <summary>
        /// Charges the time since NATime to exactly one bucket, clearing didHD if it was set; the
        /// outgoing value enters min/max before last is replaced.
        /// </summary>
        private void updateAccumulationWorker(long elapsed, float val)
        {
            var delta = elapsed - NATime;
            if (didHD)
            {
                didHD = false;
                techNaTime += delta;
            }
            else if (!recentlyWentToNA)
            {
                didHD = false;
                weightAVG += last * delta;
            }
            else
            {
                NAValue += delta;
            }
            updateMinMax(last);
            last = val;
            NATime = elapsed;
        }
        /// <summary>
        /// Same as updateAccumulationWorker but leaves didHD set, so sampling does not end a
        /// disconnected stretch.
        /// </summary>
        private void updateAccumulation(long elapsed, float val)
        {
            var delta = elapsed - NATime;
            if (didHD)
                techNaTime += delta;
            else if (!recentlyWentToNA)
                weightAVG += last * delta;
            else
                NAValue += delta;
            updateMinMax(last);
            last = val;
            NATime = elapsed;
        }

        public bool Append(PerfData counter, IActivityStateElapsed state, ZalriVioFieldDescriptor field)
        {
            if (sampleID != state.CycleCount)
                ResetFrame(state);

            bool switchedtoNA = false;
            // A single | evaluates both sides, so AppendData still records the new value when the
            // tag has also changed.
            bool shouldUpdateAccumulated = AppendTag(counter, ref switchedtoNA) | AppendData(counter, state, field);
            // Both flags follow only the latest reading's tag.
            recentlyWentToNA = switchedtoNA && naEnableMode;
            inNAMode = switchedtoNA && naEnableMode;
            return shouldUpdateAccumulated;
        }

        private bool AppendData(PerfData counter, IActivityStateElapsed dao, ZalriVioFieldDescriptor field)
        {
            var res = false;
            if (last != counter.fCurrentValue)
            {
                valueChanged = true;
                updateAccumulationWorker(dao.Elapsed, counter.fCurrentValue);
                var behavior = field.Settings.GetValueAs<CounterUpdateBehavior>("CounterUpdateBehavior");
                if (behavior != null && !recentlyWentToNA)
                {
                    // The margin is measured from the value at the last sample: with prevValue 10
                    // and a margin of 2, a reading of 11.5 is accumulated but returns false, while
                    // 12 returns true.
                    if (Math.Abs(counter.fCurrentValue - prevValue) >= behavior.HistoricalDataMinMarginalUpdate)
                        res = true;
                }
                else
                    res = true;
            }
            return res;
        }

        private bool AppendTag(PerfData counter, ref bool switchedtoNA)
        {
            switchedtoNA = String.Compare(counter.Tag, PerfData.NA.Tag) == 0;
            bool res = String.Compare(prevTag, counter.Tag, true) != 0;
            prevTag = counter.Tag;
            return res;
        }

        private void ResetFrame(IActivityStateElapsed dao)
        {
            var time = dao.Elapsed;

            if (String.Compare(SpeicialTags.SEMI_NA_TAG, prevTag) == 0)
                prevTag = PerfData.NA.Tag;

            techNaTime = 0;
            weightAVG = 0;
            min = max = last;
            sampleID = dao.CycleCount;
            NATime = time;
            valueChanged = false;
            // A frame that starts in NA seeds NAValue with the reset time.
            NAValue = String.Compare(PerfData.NA.Tag, prevTag) == 0 ? time : 0;
            inNAMode = String.Compare(PerfData.NA.Tag, prevTag) == 0 && naEnableMode;
        }

        private void updateMinMax(float val)
        {
            if (val > max)
                max = val;
            // Besides a smaller value, min is also replaced by a positive value when min is below
            // 1 and zeroAccepted is set, or by the first value after NA.
            if (val < min || (min < 1 && val > 0 && zeroAccepted) || inNAMode)
            {
                min = val;
                inNAMode = false;
            }
        }

        private float calcAVG(double elapsed)
        {
            // Zero elapsed time, or nothing left after subtracting NA and disconnected time,
            // returns last instead of dividing by zero.
            if (elapsed == 0)
                return last;
            var totalElapsed = elapsed - (naEnableMode ? NAValue : 0) - techNaTime;
            if (totalElapsed == 0)
                return last;
            // Starting from zero, holding 4 for 6 units and then 2 for 4 units gives weightAVG 32
            // and, at Elapsed 10, an average of 3.2.
            return (float)(weightAVG / totalElapsed);
        }

        public CounterSample GetSample(IActivityStateElapsed state, bool flushAllRecords)
        {
            var now = state.Elapsed;

            if (flushAllRecords)
            {
                // A flush that crosses a cycle boundary reseeds the frame as if last had held
                // since techNaTime.
                if (state.CycleCount != sampleID)
                {
                    min = max = last;
                    weightAVG = last * (now - techNaTime);
                    NATime = now;
                }
            }
            updateAccumulation(now, last);
            var avg = calcAVG(state.Elapsed);
            // The average is clamped to lie within [min, max].
            avg = avg > max ? max : avg;
            avg = avg < min ? min : avg;
            var ret = new CounterSample
            {
                CounterName = this.field.Name,
                Min = min,
                Max = max,
                Last = last,
                AVG = avg
            };
            // A value change after switching to NA is reported with the semi-NA tag, and that tag
            // forces a frame reset in UpdatePrevValues.
            if (recentlyWentToNA && valueChanged && naEnableMode)
                prevTag = SpeicialTags.SEMI_NA_TAG;
            ret.Tag = prevTag;
            ret.NAEnableMode = naEnableMode;

            UpdatePrevValues(state);

            return ret;
        }

        private void UpdatePrevValues(IActivityStateElapsed dao)
        {
            // Reset after sampling so the next frame starts from the values just reported.
            if (dao.CycleCount != sampleID || prevTag == SpeicialTags.SEMI_NA_TAG)
                ResetFrame(dao);
            prevValue = last;
        }

        public void MarkAsDisconnected(long elapsed)
        {
            MarkHD(elapsed);
        }
    }
}
