/*
 * Draws a compact history cell. It fills the bounds with a green and black horizontal hatch, then
 * draws one bar in the day slot matching dt. The slots span HistoryBar.iShowXDaysBefore days, with
 * today in the right-most slot. Each bar is dark blue with an inset coloured fill.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentDTBar
    {
        private static Color _BarColor = Color.FromArgb(42, 72, 182);

        public static void PaintHistoryBar(Graphics graphics, Rectangle bounds, DateTime dt)
        {
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            paintBackground(graphics, bounds);

            float fDaysSpace = 3;
            float fDaysCount = CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses.HistoryBar.iShowXDaysBefore;

            // The background is painted first, so cells smaller than 20x15 still show the hatch
            // but get no bar.
            if (bounds.Width < 20 || bounds.Height < 15)
            {
                return;
            }

            // Slot width is what is left after the gaps, split evenly. For example, width 100 with
            // 7 days gives (100 - 3*6 - 6) / 7 ≈ 10.86.
            float dayWidth =
                ((bounds.Width - fDaysSpace * (fDaysCount - 1) - fDaysSpace *  2)/fDaysCount);

            float dayheight = bounds.Height;

            float startPoint = fDaysSpace + bounds.X;



            TimeSpan diff = DateTime.Now - dt;

            // diff.Days counts whole 24-hour periods, not calendar days. With 7 slots, a dt 0 days
            // old lands in slot 6 (the last) and one 6 days old lands in slot 0.
            startPoint += ((fDaysSpace + dayWidth) * (fDaysCount - diff.Days - 1));



            float rectY = bounds.Y + fDaysSpace ;


            RectangleF rect = new RectangleF(
                                              startPoint,
                                              rectY,
                                              dayWidth,
                                              dayheight);

            graphics.FillRectangle( Brushes.DarkBlue ,
                                   rect);

            // The fill shrinks 0.5 on each side and 0.25 top and bottom, then shifts down 0.5. The
            // dark blue thus shows as a thin left, right and top edge around the coloured fill.
            rect.Inflate(-0.5f, -0.25f);
            rect.Offset(0, 0.5f);
            using (SolidBrush colorMultiply = new SolidBrush(_BarColor))
            {
                graphics.FillRectangle(colorMultiply,
                                       rect);
            }

        }

        static void paintBackground(Graphics g, Rectangle bound)
        {
            Color backColor = Color.Black ;
            Color bkColor = Color.Green;
            using (HatchBrush htchBrush = new HatchBrush(HatchStyle.Horizontal,
                                                  bkColor,
                                                  backColor))
            {
                g.FillRectangle(htchBrush, bound);
            }
        }
    }
}
