using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    /// <summary>
    /// The history cell of an incidents group: how many of its incidents fell on each of the last
    /// iShowXDaysBefore days, painted as one bar a day with today rightmost.
    /// </summary>
    public class HistoryBar
    {
        public static int iShowXDaysBefore = 14;

        /// <summary>
        /// The width of the History column, shared by every grid that shows history bars.
        /// </summary>
        public static int ColumnWidth = 220;

        protected static readonly Color BarColor = Color.FromArgb(42, 72, 182);
        const float DaysSpace = 3;

        // Index 0 is today, index 1 yesterday and so on.
        protected readonly int[] _dayCounts = new int[iShowXDaysBefore];

        /// <summary>
        /// Counts an incident on its day. Incidents older than the shown days, or in the future,
        /// are not counted.
        /// </summary>
        public virtual void AddIncident(DateTime time, int stressType)
        {
            int day = GetDaysBack(time);
            if (day >= 0)
                _dayCounts[day]++;
        }

        /// <summary>
        /// The highest count of one day, the height of a full bar.
        /// </summary>
        public int GetMaxScale()
        {
            int max = 0;
            foreach (int count in _dayCounts)
                max = Math.Max(max, count);
            return max;
        }

        public void PaintHistoryBar(Graphics graphics, Rectangle bounds)
        {
            PaintHistoryBar(graphics, bounds, GetMaxScale());
        }

        /// <summary>
        /// Each day's bar is as high as its count against maxScale, so bars painted with the
        /// same scale can be compared. A scale of 0 paints nothing.
        /// </summary>
        public void PaintHistoryBar(Graphics graphics, Rectangle bounds, int maxScale)
        {
            if (maxScale <= 0)
                return;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            using (SolidBrush brush = new SolidBrush(BarColor))
            {
                for (int day = 0; day < _dayCounts.Length; day++)
                {
                    if (_dayCounts[day] > 0)
                        graphics.FillRectangle(brush, GetDayRect(bounds, day, 0, Math.Min(1f, (float)_dayCounts[day] / maxScale)));
                }
            }
        }

        /// <summary>
        /// A plain bar has no stress types, so it paints as PaintHistoryBar.
        /// </summary>
        public virtual void PaintHistoryStressBar(Graphics graphics, Rectangle bounds)
        {
            PaintHistoryBar(graphics, bounds);
        }

        /// <summary>
        /// The day's slot, from the bottom share 'from' of the cell's height up to share 'to':
        /// slots are spread evenly with a 3 px gap, as IncidentDTBar lays them out.
        /// </summary>
        protected RectangleF GetDayRect(Rectangle bounds, int daysBack, float from, float to)
        {
            float days = _dayCounts.Length;
            float dayWidth = (bounds.Width - DaysSpace * (days - 1) - DaysSpace * 2) / days;
            float x = bounds.X + DaysSpace + (DaysSpace + dayWidth) * (days - daysBack - 1);
            float height = bounds.Height - DaysSpace * 2;
            return new RectangleF(x, bounds.Bottom - DaysSpace - height * to, dayWidth, height * (to - from));
        }

        protected int GetDaysBack(DateTime time)
        {
            int day = (DateTime.Now.Date - time.Date).Days;
            return day >= 0 && day < _dayCounts.Length ? day : -1;
        }
    }
}
