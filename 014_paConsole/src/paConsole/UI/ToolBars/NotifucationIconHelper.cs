/*
 * Builds GraphicsPath outlines for a badge shape and measures the size a text badge needs. The
 * shape is a full ellipse when the bounds are no wider than they are tall. Otherwise it is a pill
 * shape: two half circles joined by straight top and bottom lines. GetShapeSizeF returns a square
 * size for empty or one-character text, so the shape drawn for it comes out as a circle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace paConsole.UI.ToolBars
{
    public class NotifucationIconHelper
    {
        #region ctor
        public NotifucationIconHelper()
        {
        }
        #endregion

        #region Public
        #region GetShape
        /// <summary>
        /// Returns graphics path for the ellipsys shape with specified bounds
        /// </summary>
        public static GraphicsPath GetShape(RectangleF bounds)
        {
            GraphicsPath path = new GraphicsPath();
            FillShape(path, bounds);
            return path;
        }
        #endregion

        #region FillShape
        /// <summary>
        /// Adds path for the ellipsys shape inside specified path and bounds.
        /// </summary>
        public static void FillShape(GraphicsPath path, RectangleF bounds)
        {
            // Bounds under 5 units tall add nothing, which leaves the path empty.
            if (bounds.Height < 5)
            {
                return;
            }

            // Bounds that are equal or narrower get a single 360-degree arc, which is an ellipse
            // inscribed in the bounds.
            if ((bounds.Width == bounds.Height) || (bounds.Width < bounds.Height))
            {
                path.AddArc(bounds, 0, 360);
                return;
            }


            // Example: 40x16 bounds give a radius of 8. The top line runs from X+8 to Right-8, and
            // the right half circle sits in a 16x16 square starting at Right-16.
            float radious = bounds.Height / 2;

            if (radious == 0)
            {
                return;
            }

            RectangleF rect = new RectangleF(bounds.Location, new SizeF(bounds.Height, bounds.Height));

            path.AddLine(bounds.X + radious, bounds.Y, bounds.Right - radious, bounds.Y);

            rect.X = bounds.Right - (radious * 2);
            // Starting at 270 degrees and sweeping 180 runs from the top, around the right side,
            // to the bottom, joining the top line to the bottom line.
            path.AddArc(rect, 270, 180);

            path.AddLine(bounds.Right - radious, bounds.Bottom, bounds.X + radious, bounds.Bottom);

            rect.X = bounds.X;
            // Starting at 90 degrees and sweeping 180 runs from the bottom, around the left side,
            // back to the start of the top line.
            path.AddArc(bounds.X, bounds.Y, bounds.Height, bounds.Height, 90, 180);
        }
        #endregion

        #region GetShapeSizeF
        public static SizeF GetShapeSizeF(Font font, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Empty or null text gives a square of the font's height, so the badge draws as a
                // circle.
                return new SizeF(font.Height, font.Height);
            }
            SizeF size = TextRenderer.MeasureText(text, font);
            // A single character gets a square of its measured height, which sends FillShape down
            // its circle branch.
            if (text.Length == 1)
            {
                return new SizeF(size.Height, size.Height);
            }

            return size;
        }
        #endregion
        #endregion
    }
}
