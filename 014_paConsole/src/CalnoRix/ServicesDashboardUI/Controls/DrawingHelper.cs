/*
 * Static GDI+ helpers for a custom-drawn control: blending colors, splitting and centering
 * rectangles, placing text next to an image area, and painting a two-band gradient fill.
 * FillGlassRectangle builds its colors with MixColors, and MixColors keeps every channel in range
 * through ClampToByte. GetTextLocation can shorten the caller's string in place, so callers should
 * draw the text it returns.
 */
using System.Drawing;
namespace CalnoRix.ServicesDashboardUI.Controls
{
	internal class DrawingHelper
	{
		/// <summary>
		/// Weights the second color twice as much as the first. For example, R values of 0 and 255
		/// give (0 + 510) / 3 = 170. Alpha is not carried over, so the result is always opaque.
		/// </summary>
		public static Color BlendColors(Color first, Color second)
		{
			int num = (first.R + 2 * second.R) / 3;
			int num2 = (first.G + 2 * second.G) / 3;
			int num3 = (first.B + 2 * second.B) / 3;
			return Color.FromArgb(num, num2, num3);
		}

		/// <summary>
		/// Cuts the bounds into two equal halves with the gap between them. For example, a width of
		/// 100 and a gap of 10 gives two 45-wide halves, and the second starts at X + 55.
		/// </summary>
		public static RectangleF[] SplitRectangle(RectangleF bounds, float gap, bool horizontal)
		{
			RectangleF[] array = new RectangleF[2];
			if (horizontal)
			{
				float num = (bounds.Width - gap) / 2f;
				array[0] = new RectangleF(bounds.X, bounds.Y, num, bounds.Height);
				array[1] = new RectangleF(bounds.X + num + gap, bounds.Y, num, bounds.Height);
			}
			else
			{
				float num2 = (bounds.Height - gap) / 2f;
				array[0] = new RectangleF(bounds.X, bounds.Y, bounds.Width, num2);
				array[1] = new RectangleF(bounds.X, bounds.Y + num2 + gap, bounds.Width, num2);
			}
			return array;
		}

		/// <summary>
		/// If the text is too wide for the bounds, it is cut to the characters that fit on one
		/// line. Text goes below the image area when the height left over is more than minHeight.
		/// Otherwise it goes at the left, vertically centred. If the width left over is less than
		/// minWidth, the bounds origin is returned and imageBounds stays empty.
		/// </summary>
		public static PointF GetTextLocation(Graphics graphics, Rectangle bounds, ref string text, Font font, out RectangleF imageBounds, out bool textBelow, int minHeight, int minWidth)
		{
			imageBounds = RectangleF.Empty;
			textBelow = true;
			float x;
			float y;
			SizeF sizeF = graphics.MeasureString(text, font);
			if (sizeF.Width > (float)bounds.Width)
			{
				StringFormat stringFormat = new StringFormat();
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoFontFallback;
				int num;
				int num2;
				sizeF = graphics.MeasureString(text, font, bounds.Size, stringFormat, out num, out num2);
				// Changes the caller's string through ref, so the string that was measured is the
				// same one that gets drawn.
				text = text.Substring(0, num);
			}
			textBelow = (float)bounds.Height - sizeF.Height > minHeight;
			if (textBelow)
			{
				// Adding 6 before halving moves the centred text 3 pixels to the right.
				x = ((float)bounds.Width - sizeF.Width + 6f) / 2f;
				y = (float)bounds.Height - sizeF.Height - 3f;
				imageBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, y - 3f);
			}
			else
			{
				if ((float)bounds.Width - sizeF.Width < minWidth)
				{
					return new PointF(bounds.X, bounds.Y);
				}
				x = 3f;
				y = ((float)bounds.Height - sizeF.Height + 3f) / 2f;
				imageBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width - 3, bounds.Height);
			}
			return new PointF((float)bounds.X + x, (float)bounds.Y + y);
		}

		public static void FillGlassRectangle(Graphics graphics, RectangleF bounds, Color color)
		{
			// Stops before building a gradient brush over a rectangle with no area.
			if (bounds.Width == 0f || bounds.Height == 0f)
			{
				return;
			}
			Color c = color;
			float ratio = 0.23f;
			// color1 is 23% of the way to white. color2 is 55.2% of the way. c2 is color2 pulled
			// back by the same per-channel gap that separates color1 from the base color.
			Color color1 = MixColors(color, Color.White, ratio);
			int[] array = new int[3]
			{
				color1.R - c.R,
				color1.G - c.G,
				color1.B - c.B
			};
			Color color2 = MixColors(color, Color.White, ratio * 2.4f);
			Color c2 = Color.FromArgb(ClampToByte(color2.R - array[0]), ClampToByte(color2.G - array[1]), ClampToByte(color2.B - array[2]));
			RectangleF rect = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 3f);
			// The lower band starts at the whole-pixel part of a third of the height, so the two
			// bands can overlap by less than a pixel instead of leaving a seam.
			RectangleF rect2 = new RectangleF(bounds.Left, bounds.Top + (int)(bounds.Height / 3f), bounds.Width, 2f * bounds.Height / 3f);
			using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, color2, c2, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
			{
				graphics.FillRectangle(brush, rect);
			}
			using (System.Drawing.Drawing2D.LinearGradientBrush brush2 = new System.Drawing.Drawing2D.LinearGradientBrush(rect2, c, color1, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
			{
				graphics.FillRectangle(brush2, rect2);
			}
		}

		/// <summary>
		/// Moves each channel from source toward target in a straight line: ratio 0 gives source
		/// and ratio 1 gives target. For example, R 100 toward 255 at 0.23 gives 135.65, which
		/// rounds to 136.
		/// </summary>
		public static Color MixColors(Color source, Color target, float ratio)
		{
			int r = source.R;
			int g = source.G;
			int b = source.B;
			int r2 = target.R;
			int g2 = target.G;
			int b2 = target.B;
			byte r3 = ClampToByte((float)r + (float)(r2 - r) * ratio);
			byte g3 = ClampToByte((float)g + (float)(g2 - g) * ratio);
			byte b3 = ClampToByte((float)b + (float)(b2 - b) * ratio);
			return Color.FromArgb(r3, g3, b3);
		}

		public static byte ClampToByte(float value)
		{
			// The range checks come first because Convert.ToByte throws OverflowException for
			// values outside 0 to 255. Values inside the range are rounded, not truncated.
			if (value < 0f)
			{
				return 0;
			}
			if (value > 255f)
			{
				return byte.MaxValue;
			}
			return System.Convert.ToByte(value);
		}

		/// <summary>
		/// Offsets are kept at 0 or more and the size is capped at the bounds, so the result never
		/// goes outside the bounds. For example, bounds of 100x50 with a size of 40x80 give offset
		/// (30, 0) and a size of 40x50.
		/// </summary>
		public static Rectangle CenterRectangle(Rectangle bounds, Size size)
		{
			int num = (bounds.Width - size.Width) / 2;
			int num2 = (bounds.Height - size.Height) / 2;
			num = System.Math.Max(0, num);
			num2 = System.Math.Max(0, num2);
			return new Rectangle(bounds.X + num, bounds.Y + num2, System.Math.Min(bounds.Width, size.Width), System.Math.Min(bounds.Height, size.Height));
		}
	}
}
