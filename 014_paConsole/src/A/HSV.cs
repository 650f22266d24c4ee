/*
 * Static drawing helpers for owner-drawn controls: blending colors, splitting and centering
 * rectangles, fitting a caption into a rectangle and painting a two-band gradient.
 * DrawColorGradient builds its shades with the percent overload of MixColors, which clamps every
 * channel through ByteFromFloat. No state is kept, so the methods can be called in any order.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

namespace A
{
	class HSV
	{
		/// <summary>
		/// Weights the target twice as much as the source, with integer division: R 30 and 90 give
		/// (30 + 180) / 3 = 70. The result is opaque.
		/// </summary>
		public static Color MixColors(Color from, Color target)
		{
			int r = (from.R + 2 * target.R) / 3;
			int g = (from.G + 2 * target.G) / 3;
			int b = (from.B + 2 * target.B) / 3;

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Cuts RECT into two equal halves with a gap of split between them: side by side when vr
		/// is true, stacked otherwise. For width 100 and split 10 each half is 45 wide and the
		/// second starts at X + 55.
		/// </summary>
		public static RectangleF[] VerticalSplit(RectangleF RECT, float split, bool vr)
		{
			RectangleF[] R = new RectangleF[2];
			if (vr)
			{
				float width = (RECT.Width - split) / 2f;
				R[0] = new RectangleF(RECT.X, RECT.Y, width, RECT.Height);
				R[1] = new RectangleF(RECT.X + width + split, RECT.Y, width, RECT.Height);
			}
			else
			{
				float height = (RECT.Height - split) / 2f;
				R[0] = new RectangleF(RECT.X, RECT.Y, RECT.Width, height);
				R[1] = new RectangleF(RECT.X, RECT.Y + height + split, RECT.Width, height);
			}

			return R;
		}

		/// <summary>
		/// Text wider than rect is shortened in place, through ref, to the characters that fit on
		/// one unwrapped line. multiline is true when the height left under the text exceeds
		/// padding; the text then sits at the bottom and text_rectangle covers the space above. For
		/// rect 100x60, text 40x15 and padding 10: 45 &gt; 10, the start is (33, 42) from rect's
		/// corner and text_rectangle is 39 high.
		/// </summary>
		public static PointF MeasureText(Graphics graph, Rectangle rect, ref string text, Font font, out RectangleF text_rectangle, out bool multiline, int padding, int min_shadow)
		{
			text_rectangle = RectangleF.Empty;
			multiline = true;
			SizeF textsize = graph.MeasureString(text, font);
			if (textsize.Width > rect.Width)
			{
				StringFormat f = new StringFormat();
				f.Alignment = StringAlignment.Center;
				f.FormatFlags |= StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap;
				int charactersFitted;
				int linesFilled;
				textsize = graph.MeasureString(text, font, rect.Size, f, out charactersFitted, out linesFilled);
				text = text.Substring(0, charactersFitted);
			}
			multiline = rect.Height - textsize.Height > padding;
			float tstart_x, tstart_y;
			if (multiline) //move the text up a bit so that it can be painted on multiple lines
			{
				tstart_x = (rect.Width - textsize.Width + 6) / 2;
				tstart_y = rect.Height - textsize.Height - 3; //the separation between text and image
				text_rectangle = new RectangleF(rect.X, rect.Y, rect.Width, tstart_y - 3);
			}
			else
			{
				//not multiline, no point in moving vertically, just move horizontally
				if (rect.Width - textsize.Width < min_shadow)
					return new PointF(rect.X, rect.Y); //There is not enough width for writing the text
				// On one line the text starts 3 pixels from the left and is centred vertically;
				// with less than min_shadow of spare width the early return above gives rect's
				// corner and an empty text_rectangle.
				tstart_x = 3;
				tstart_y = (rect.Height - textsize.Height + 3) / 2;
				text_rectangle = new RectangleF(rect.X, rect.Y, rect.Width - 3, rect.Height);
			}
			return new PointF(rect.X + tstart_x, rect.Y + tstart_y);
		}

		public static void DrawColorGradient(Graphics G, RectangleF rect, Color _chosen)
		{
			// A gradient brush cannot be built over a zero-sized rectangle.
			if (rect.Width == 0 || rect.Height == 0)
				return;
			Color _bottom = _chosen;
			float compon = 0.23f;
			Color _top = MixColors(_chosen, Color.White, compon);
			int[] compon_sub = { _top.R - _bottom.R, _top.G - _bottom.G, _top.B - _bottom.B }; //Subractors			
			Color c_third = MixColors(_chosen, Color.White, compon * 2.4f);

			// _top is the chosen color 23% toward white, and c_third 55.2%; subtracting their
			// channel difference from c_third gives c_bottom, clamped at 0. The upper third fades
			// from c_third to c_bottom, the lower two thirds rise from the chosen color to _top.
			Color c_bottom = Color.FromArgb(ByteFromFloat(c_third.R - compon_sub[0]), ByteFromFloat(c_third.G - compon_sub[1]), ByteFromFloat(c_third.B - compon_sub[2]));

			//Rectangle for the first part
			RectangleF rect1 = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 3);

			//Rectangle for the second part
			RectangleF rect2 = new RectangleF(rect.Left, rect.Top + (int)(rect.Height / 3), rect.Width, (2 * rect.Height) / 3);

			//Gradient for Glossy
			using (LinearGradientBrush Top = new LinearGradientBrush(rect1, c_third, c_bottom, LinearGradientMode.Vertical))
				G.FillRectangle(Top, rect1);

			//Gradient for bottom
			using (LinearGradientBrush Bottom = new LinearGradientBrush(rect2, _bottom, _top, LinearGradientMode.Vertical))
				G.FillRectangle(Bottom, rect2);
		}

		/// <summary>
		/// Linear blend per channel: R 100 toward white at 0.23 gives 100 + 155 × 0.23 = 135.65,
		/// rounded to 136. Percents outside 0..1 extrapolate and are clamped.
		/// </summary>
		public static Color MixColors(Color source, Color to, float percent)
		{
			int at_R = source.R;
			int at_G = source.G;
			int at_B = source.B;
			int to_R = to.R;
			int to_G = to.G;
			int to_B = to.B;
			byte nR = ByteFromFloat(at_R + ((to_R - at_R) * percent));
			byte nG = ByteFromFloat(at_G + ((to_G - at_G) * percent));
			byte nB = ByteFromFloat(at_B + ((to_B - at_B) * percent));
			return Color.FromArgb(nR, nG, nB);
		}

		/// <summary>
		/// Clamping first matters because Convert.ToByte throws on values outside 0..255; inside
		/// the range it rounds.
		/// </summary>
		public static byte ByteFromFloat(float flt)
		{
			if (flt < 0) return 0;
			if (flt > 255) return 255;
			return Convert.ToByte(flt);
		}

		/// <summary>
		/// For area 100x50 and image 40x80 the offsets are 30 and -15, the latter raised to 0,
		/// giving 40x50 at (X + 30, Y).
		/// </summary>
		public static Rectangle CenterDisplay(Rectangle area, Size image)
		{
			int fx = (area.Width - image.Width) / 2;
			int fy = (area.Height - image.Height) / 2;
			fx = Math.Max(0, fx);
			fy = Math.Max(0, fy);
			return new Rectangle(area.X + fx, area.Y + fy, Math.Min(area.Width, image.Width), Math.Min(area.Height, image.Height));
		}

	}
}
