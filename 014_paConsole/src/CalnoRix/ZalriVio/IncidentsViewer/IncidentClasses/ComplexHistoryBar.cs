using System;
using System.Collections.Generic;
using System.Drawing;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    /// <summary>
    /// The history bar of a stress incidents group: it also keeps each day's counts by stress
    /// level (the incidents' CategoryId), and its stress bar stacks them in the level's color.
    /// </summary>
    public class ComplexHistoryBar : HistoryBar
    {
        private readonly SortedDictionary<int, int>[] _dayStressCounts = new SortedDictionary<int, int>[iShowXDaysBefore];

        public override void AddIncident(DateTime time, int stressType)
        {
            base.AddIncident(time, stressType);
            int day = GetDaysBack(time);
            if (day < 0)
                return;
            var counts = _dayStressCounts[day] ?? (_dayStressCounts[day] = new SortedDictionary<int, int>());
            int count;
            counts.TryGetValue(stressType, out count);
            counts[stressType] = count + 1;
        }

        /// <summary>
        /// Lower levels are painted at the bottom of each day's bar.
        /// </summary>
        public override void PaintHistoryStressBar(Graphics graphics, Rectangle bounds)
        {
            int maxScale = GetMaxScale();
            if (maxScale <= 0)
                return;
            for (int day = 0; day < _dayStressCounts.Length; day++)
            {
                if (_dayStressCounts[day] == null)
                    continue;
                int below = 0;
                foreach (var levelCount in _dayStressCounts[day])
                {
                    using (SolidBrush brush = new SolidBrush(GetStressColor(levelCount.Key)))
                    {
                        graphics.FillRectangle(brush, GetDayRect(bounds, day, (float)below / maxScale, (float)(below + levelCount.Value) / maxScale));
                    }
                    below += levelCount.Value;
                }
            }
        }

        private static Color GetStressColor(int stressType)
        {
            switch ((eRecordSeverityLevel)stressType)
            {
                case eRecordSeverityLevel.Low: return Color.Gold;
                case eRecordSeverityLevel.Medium: return Color.Orange;
                case eRecordSeverityLevel.High: return Color.Red;
                case eRecordSeverityLevel.Critical: return Color.DarkRed;
                default: return BarColor;
            }
        }
    }
}
