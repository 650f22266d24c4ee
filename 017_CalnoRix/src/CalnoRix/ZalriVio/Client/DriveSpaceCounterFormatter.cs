/*
 * Adds the drive's Label in parentheses after the base display text. It does this only for an
 * active counter whose Tag is set. Otherwise the base result is returned unchanged.
 */
using System;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class DriveSpaceCounterFormatter : CounterFormatter
    {
        public override string ToDisplayString(PerfCounter counter)
        {
            if (string.IsNullOrEmpty(counter.Tag) || counter.IsDisabled() || counter.IsFaulted())
                return base.ToDisplayString(counter);

            DriveSpacePerfCounter dsCounter = counter as DriveSpacePerfCounter;

            string label = string.IsNullOrEmpty(dsCounter.Label) ? "" : String.Format(" ({0})", dsCounter.Label);

            return base.ToDisplayString(counter) + label;

        }
    }
}
