/*
 * Static GDI+ helpers for caption layout, rectangle geometry and gradient fills. A caller measures
 * and places a label with GetTextPosition, then can paint the returned image area with
 * FillGlassGradient. The gradient colours come from InterpolateColor, which is clamped by
 * ClampToByte.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{

	internal class RenderHelper
	{
		public RenderHelper()
		{
		}

		/// <summary>
		/// Per-channel weighted mean with truncation: green 90 and 0 gives 90 / 3 = 30. The result
		/// is always opaque.
		/// </summary>
		public static Color BlendColors(Color first, Color second)
		{
			int num = (first.R + 2 * second.R) / 3;
			int num1 = (first.G + 2 * second.G) / 3;
			return Color.FromArgb(num, num1, (first.B + 2 * second.B) / 3);
		}

		/// <summary>
		/// The two rectangles are always the same size and laid along the chosen axis.
		/// </summary>
		public static RectangleF[] SplitRectangle(RectangleF bounds, float gap, bool horizontal)
		{
			RectangleF[] rectangleFArray = new RectangleF[2];
			if (horizontal)
			{
				float width = (bounds.Width - gap) / 2f;
				rectangleFArray[0] = new RectangleF(bounds.X, bounds.Y, width, bounds.Height);
				rectangleFArray[1] = new RectangleF(bounds.X + width + gap, bounds.Y, width, bounds.Height);
			}
			else
			{
				float height = (bounds.Height - gap) / 2f;
				rectangleFArray[0] = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
				rectangleFArray[1] = new RectangleF(bounds.X, bounds.Y + height + gap, bounds.Width, height);
			}
			return rectangleFArray;
		}

		/// <summary>
		/// Returns the caption's top-left point. It also reports where the image may be drawn and
		/// whether the caption sits below it.
		/// </summary>
		public static PointF GetTextPosition(Graphics graphics, Rectangle bounds, ref string text, Font font, out RectangleF imageBounds, out bool textBelow, int minVerticalSpace, int minHorizontalSpace)
		{
			imageBounds = RectangleF.Empty;
			textBelow = true;
			SizeF sizeF = graphics.MeasureString(text, font);
			if (sizeF.Width > bounds.Width)
			{
				StringFormat alignment = new StringFormat()
				{
					Alignment = StringAlignment.Center
				};
				alignment.FormatFlags |= StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap;
				SizeF sizeF1 = graphics.MeasureString(text, font, bounds.Size, alignment, out int num, out int num1);
				sizeF = sizeF1;
				// Text is cut rather than wrapped. It is shortened only when its unconstrained
				// width is too large.
				text = text.Substring(0, num);
			}
			textBelow = (float)bounds.Height - sizeF.Height > (float)minVerticalSpace;
			float width = 0f;
			float height = 0f;
			if (!textBelow)
			{
				if ((float)bounds.Width - sizeF.Width < (float)minHorizontalSpace)
				{
					return new PointF((float)bounds.X, (float)bounds.Y);
				}
				width = 3f;
				height = (bounds.Height - sizeF.Height + 3f) / 2f;
				imageBounds = new RectangleF((float)bounds.X, (float)bounds.Y, (float)(bounds.Width - 3), (float)bounds.Height);
			}
			else
			{
				// For bounds 120 x 40, text 60 x 12 and minVerticalSpace 20, the leftover height
				// is 28 > 20, so the caption goes below. It lands at (33, 25) and the image height
				// is 22.
				width = (bounds.Width - sizeF.Width + 6f) / 2f;
				height = (float)bounds.Height - sizeF.Height - 3f;
				imageBounds = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, height - 3f);
			}
			return new PointF((float)bounds.X + width, (float)bounds.Y + height);
		}

		/// <summary>
		/// The top third fades from a strong highlight down, and the rest rises from baseColor to a
		/// lighter tone. Each brush is disposed right after its fill.
		/// </summary>
		public static void FillGlassGradient(Graphics graphics, RectangleF bounds, Color baseColor)
		{
			if (bounds.Width == 0f || bounds.Height == 0f)
			{
				return;
			}
			Color color = baseColor;
			float single = 0.23f;
			Color color1 = RenderHelper.InterpolateColor(baseColor, Color.White, single);
			int[] rGB = new int[3] { color1.R - color.R, color1.G - color.G, color1.B - color.B };
			Color color2 = RenderHelper.InterpolateColor(baseColor, Color.White, single * 2.4f);
			Color color3 = Color.FromArgb((int)RenderHelper.ClampToByte((float)((float)color2.R - (float)rGB[0])), (int)RenderHelper.ClampToByte((float)((float)color2.G - (float)rGB[1])), (int)RenderHelper.ClampToByte((float)((float)color2.B - (float)rGB[2])));
			RectangleF rectangleF = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 3f);
			RectangleF rectangleF1 = new RectangleF(bounds.Left, bounds.Top + (float)((int)(bounds.Height / 3f)), bounds.Width, 2f * bounds.Height / 3f);
			using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangleF, color2, color3, LinearGradientMode.Vertical))
			{
				graphics.FillRectangle(linearGradientBrush, rectangleF);
			}
			using (LinearGradientBrush linearGradientBrush1 = new LinearGradientBrush(rectangleF1, color, color1, LinearGradientMode.Vertical))
			{
				graphics.FillRectangle(linearGradientBrush1, rectangleF1);
			}
		}

		public static Color InterpolateColor(Color from, Color to, float ratio)
		{
			int r = from.R;
			int g = from.G;
			int b = from.B;
			int rnew = to.R;
			int gnew = to.G;
			int bnew = to.B;
			byte newColorByte = RenderHelper.ClampToByte((float)(r + (rnew - r) * ratio));
			byte int32 = RenderHelper.ClampToByte((float)(g + (gnew - g) * ratio));
			return Color.FromArgb(newColorByte, int32, RenderHelper.ClampToByte((float)(b + (bnew - b) * ratio)));
		}

		/// <summary>
		/// Values outside 0 to 255 snap to the nearest limit. Values inside are rounded to the
		/// nearest whole number, not truncated.
		/// </summary>
		public static byte ClampToByte(float value)
		{
			if (value < 0f)
			{
				return 0;
			}
			if (value > 255f)
			{
				return 255;
			}
			return Convert.ToByte(value);
		}

		/// <summary>
		/// A container (0, 0, 50, 30) with size 80 x 10 gives a horizontal offset of -15, floored
		/// to 0. The result is (0, 10, 50, 10).
		/// </summary>
		public static Rectangle CenterRectangle(Rectangle container, Size size)
		{
			int num = (container.Width - size.Width) / 2;
			int height = (container.Height - size.Height) / 2;
			num = Math.Max(0, num);
			height = Math.Max(0, height);
			return new Rectangle(container.X + num, container.Y + height, Math.Min(container.Width, size.Width), Math.Min(container.Height, size.Height));
		}
	}
}
