/*
 * Static drawing and formatting helpers for WinForms controls: colour blending, gradient fills,
 * rounded and capsule outlines, text fitting and wrapping, timespan and enum text, and a custom
 * painter for grid column headers. Colour work goes through InterpolateColors and ToByte, which
 * clamps every computed channel to 0..255. Every rounded shape is built by GetRoundedRect, which
 * falls back to a plain rectangle or to GetCapsule when the radius does not fit. The header
 * painter uses the shared colour fields, the cached header font and GetColumnSortOrder, and marks
 * the cell event as handled so the grid does not paint that cell again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI
{
	public class PaintUtils
	{
		#region Members

		/// <summary>
		/// Header fill colours. PaintGridHeaderLikeSyncfusion uses the blue one for an idle header
		/// cell.
		/// </summary>
		public static Color HeaderGrayColor = Color.FromArgb(120, 134, 149);
		public static Color HeaderBlueColor = Color.FromArgb(43, 87, 154);

		/// <summary>
		/// Header fill colour used by PaintGridHeaderLikeSyncfusion while the mouse is over a
		/// header cell.
		/// </summary>
		public static Color visualHoverColor = Color.FromArgb(255, 180, 0);
		public static Color visualColorPressed = Color.FromArgb(253, 143, 0);

		#endregion

		#region Public Painting Functions

		/// <summary>
		/// Linear blend per RGB channel, where percentage 0 gives color1 and 1 gives color2. Alpha
		/// is dropped and the result is opaque. Example: R 0 to 200 at 0.25 gives 0 + 200*0.25 =
		/// 50.
		/// </summary>
		public static Color InterpolateColors(Color color1, Color color2, float percentage)
		{
			int from1 = color1.R;
			int from2 = color1.G;
			int from3 = color1.B;

			int to1 = color2.R;
			int to2 = color2.G;
			int to3 = color2.B;

			byte c1 = PaintUtils.ToByte(from1 + ((to1 - from1) * percentage));
			byte c2 = PaintUtils.ToByte(from2 + ((to2 - from2) * percentage));
			byte c3 = PaintUtils.ToByte(from3 + ((to3 - from3) * percentage));

			return Color.FromArgb(c1, c2, c3);
		}

		/// <summary>
		/// Paints a two-band gradient: the top third runs from a strong tint of baseColor to a
		/// slightly darker value, and the lower two thirds run from baseColor up to a light tint.
		/// Example for channel 100: light = 100 + 155*0.23 ≈ 136, so delta = 36; twolight = 100 +
		/// 155*0.552 ≈ 186; two = 150. The top band goes 186→150 and the bottom band goes 100→136.
		/// </summary>
		public static void FillRectangle2ColorBlend(Graphics g, RectangleF rect, Color baseColor)
		{
			// A zero-sized rectangle is skipped here, before any gradient brush is built for it.
			if (rect.Width == 0 || rect.Height == 0)
				return;

			Color one = baseColor;
			float CheckStep = 0.23f;
			Color lightColor = PaintUtils.InterpolateColors(baseColor, Color.White, CheckStep);
			// Per-channel amount the first tint added. It is subtracted from the stronger tint so
			// the top band ends darker than it starts.
			int[] iType = { lightColor.R - one.R, lightColor.G - one.G, lightColor.B - one.B };
			Color twolight = PaintUtils.InterpolateColors(baseColor, Color.White, CheckStep * 2.4f);
			Color two = Color.FromArgb(PaintUtils.ToByte(twolight.R - iType[0]), PaintUtils.ToByte(twolight.G - iType[1]), PaintUtils.ToByte(twolight.B - iType[2]));

			RectangleF r2 = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 3);
			// The lower band starts at the truncated third, so it can overlap the top band by a
			// fraction of a pixel instead of leaving a gap.
			RectangleF r3 = new RectangleF(rect.Left, rect.Top + (int)(rect.Height / 3F), rect.Width, 2f * rect.Height / 3F);

			using (LinearGradientBrush lb = new LinearGradientBrush(r2, twolight, two, LinearGradientMode.Vertical))
				g.FillRectangle(lb, r2);
			using (LinearGradientBrush lb = new LinearGradientBrush(r3, one, lightColor, LinearGradientMode.Vertical))
				g.FillRectangle(lb, r3);
		}

		//Draws A Highlited gradient Retangle For Highlighting The Window
		public static void PaintHighlightedRetangle(Graphics g, Rectangle rect)
		{
			RectangleF r2 = new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, rect.Height / 3F);
			RectangleF r3 = new RectangleF((float)rect.Left, (float)(rect.Top + (int)(rect.Height / 3F)), (float)rect.Width, 2 * rect.Height / 3F);


			// Each band is split into left and right halves of equal width, filled with mirrored
			// diagonal gradients.
			float width = rect.Width / 2;

			//	the first rectangle
			r2.Width = width;
			using (LinearGradientBrush lb = new LinearGradientBrush(r2, Color.FromArgb(251, 230, 148), Color.FromArgb(240, 157, 33), LinearGradientMode.BackwardDiagonal))
				FillRectangle(g, lb, r2, eCorner.None);

			//	the second rectangle
			r2.X += width;
			using (LinearGradientBrush lb = new LinearGradientBrush(r2, Color.FromArgb(251, 230, 148), Color.FromArgb(240, 157, 33), LinearGradientMode.ForwardDiagonal))
				FillRectangle(g, lb, r2, eCorner.None);

			//	the first rectangle - seconed half
			r3.Width = width;
			r3.X += width;
			using (LinearGradientBrush lb = new LinearGradientBrush(r3, Color.FromArgb(240, 157, 33), Color.FromArgb(250, 226, 142), LinearGradientMode.BackwardDiagonal))
				FillRectangle(g, lb, r3, eCorner.None);

			//	the second retangle - second half
			r3.X -= width;
			using (LinearGradientBrush lb = new LinearGradientBrush(r3, Color.FromArgb(240, 157, 33), Color.FromArgb(250, 226, 142), LinearGradientMode.ForwardDiagonal))
				FillRectangle(g, lb, r3, eCorner.None);
		}

		/// <summary>
		/// Returns a grey copy and leaves the input bitmap unchanged. Each pixel becomes a weighted
		/// sum of R, G and B that keeps its alpha. Pixels are visited one by one with
		/// GetPixel/SetPixel, so the cost grows with width × height.
		/// </summary>
		public static Bitmap CreateGrayScale(Bitmap temp)
		{
			// Make a copy of the image
			Bitmap grayscale = (Bitmap)temp.Clone();

			//Make the picture gray like the gray scale
			for (int i = 0; i < grayscale.Width; i++)
			{
				for (int j = 0; j < grayscale.Height; j++)
				{
					// Get pixel value
					Color p = grayscale.GetPixel(i, j);

					// The weights add up to 1, so the result stays within 0..255. A white pixel
					// (255,255,255) gives 255.
					byte G = (byte)((double)0.299 * p.R + 0.587 * p.G + 0.114 * p.B);
					grayscale.SetPixel(i, j, Color.FromArgb(p.A, G, G, G));
				}
			}
			return grayscale;
		}

		public static void DrawRectangle(Graphics g, Pen p, RectangleF rect, eCorner corner, float radius)
		{
			using (GraphicsPath path = PaintUtils.GetRoundedRect(rect, radius, corner))
				g.DrawPath(p, path);
		}

		/// <summary>
		/// Same as the overload above, with a fixed radius of 4.
		/// </summary>
		public static void DrawRectangle(Graphics g, Pen p, RectangleF rect, eCorner corner)
		{
			using (GraphicsPath path = PaintUtils.GetRoundedRect(rect, 4f, corner))
				g.DrawPath(p, path);
		}

		/// <summary>
		/// eCorner.None fills a plain rectangle. Any other value fills a path rounded with radius 4
		/// on the corners selected by the flags.
		/// </summary>
		public static void FillRectangle(Graphics g, Brush b, RectangleF rect, eCorner corner)
		{
			if (corner == eCorner.None)
				g.FillRectangle(b, rect);
			else
				using (GraphicsPath path = PaintUtils.GetRoundedRect(rect, 4f, corner))
					g.FillPath(b, path);
		}

		public static GraphicsPath GetRoundedRect(Rectangle baseRect, float radius)
		{
			return PaintUtils.GetRoundedRect(new RectangleF(baseRect.X, baseRect.Y, baseRect.Width, baseRect.Height), radius, eCorner.All);
		}

		public static GraphicsPath GetRoundedRect(Rectangle baseRect, float radius, eCorner corner)
		{
			return PaintUtils.GetRoundedRect(new RectangleF(baseRect.X, baseRect.Y, baseRect.Width, baseRect.Height), radius, corner);
		}

		/// <summary>
		/// Builds an outline going clockwise from the top-left corner. Each corner selected in the
		/// corner flags gets a quarter arc inside a diameter-sized square, and the arc square is
		/// moved from corner to corner between steps. Unselected corners add straight segments. A
		/// radius of 0 or less, or eCorner.None, gives a plain rectangle.
		/// </summary>
		public static GraphicsPath GetRoundedRect(RectangleF baseRect, float radius, eCorner corner)
		{
			if (radius <= 0F || corner == eCorner.None)
			{
				GraphicsPath mPath = new GraphicsPath();
				mPath.AddRectangle(baseRect);
				mPath.CloseFigure();
				return mPath;
			}

			// A radius of at least half the shorter side cannot fit two arcs on one edge, so a
			// capsule is used instead. Example: 20×10 with radius 5 gives 5 >= 5, so a capsule.
			if (radius >= Math.Min(baseRect.Width, baseRect.Height) / 2.0)
				return PaintUtils.GetCapsule(baseRect);

			float diameter = radius * 2F;
			SizeF sizeF = new SizeF(diameter, diameter);
			RectangleF arc = new RectangleF(baseRect.Location, sizeF);
			GraphicsPath path = new GraphicsPath();

			// top left arc  
			if ((corner & eCorner.UpLeft) != 0)
				path.AddArc(arc, 180, 90);
			else
				path.AddLine(baseRect.X, baseRect.Y, baseRect.X + diameter, baseRect.Y);

			// top right arc  
			arc.X = baseRect.Right - diameter;
			if ((corner & eCorner.UpRight) != 0)
				path.AddArc(arc, 270, 90);
			else
				path.AddLine(baseRect.Right, baseRect.Y, baseRect.X + baseRect.Width, baseRect.Y + diameter);

			// bottom right arc  
			arc.Y = baseRect.Bottom - diameter;
			if ((corner & eCorner.DownRight) != 0)
				path.AddArc(arc, 0, 90);
			else
				path.AddLine(baseRect.Right, baseRect.Y + baseRect.Height, baseRect.Right - diameter, baseRect.Y + baseRect.Height);

			// bottom left arc 
			arc.X = baseRect.Left;
			if ((corner & eCorner.DownLeft) != 0)
				path.AddArc(arc, 90, 90);
			else
				path.AddLine(baseRect.X, baseRect.Y + baseRect.Height, baseRect.X, baseRect.Bottom - diameter);

			// Closing the figure adds the final edge back to the starting point, which completes
			// the left side.
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Builds a pill shape whose round ends have a diameter equal to the shorter side.
		/// GraphicsPath joins the two half-circle arcs with straight edges. A square rectangle
		/// becomes a circle. If adding the arcs throws, an ellipse is added to the path instead,
		/// and the figure is always closed.
		/// </summary>
		public static GraphicsPath GetCapsule(RectangleF baseRect)
		{
			GraphicsPath path = new GraphicsPath();

			try
			{
				float diameter;
				RectangleF arc;

				if (baseRect.Width > baseRect.Height)
				{
					// Horizontal capsule 
					diameter = baseRect.Height;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(baseRect.Location, sizeF);
					path.AddArc(arc, 90, 180);
					arc.X = baseRect.Right - diameter;
					path.AddArc(arc, 270, 180);
				}
				else if (baseRect.Width < baseRect.Height)
				{
					// Vertical capsule
					diameter = baseRect.Width;
					SizeF sizeF = new SizeF(diameter, diameter);
					arc = new RectangleF(baseRect.Location, sizeF);
					path.AddArc(arc, 180, 180);
					arc.Y = baseRect.Bottom - diameter;
					path.AddArc(arc, 0, 180);
				}
				else  // Circle
					path.AddEllipse(baseRect);
			}
			catch
			{
				path.AddEllipse(baseRect);
			}
			finally
			{
				path.CloseFigure();
			}

			return path;
		}

		#endregion

		#region Other Help Methods

		/// <summary>
		/// Clamps to 0..255 before converting, so Convert.ToByte never sees an out-of-range value.
		/// Inside the range it rounds to the nearest integer, with ties going to the even value, so
		/// 135.65 gives 136.
		/// </summary>
		public static byte ToByte(float p)
		{
			if (p < 0)
				return 0;
			if (p > 255)
				return 255;

			return Convert.ToByte(p);
		}

		/// <summary>
		/// Places a rectangle of the requested size at the padded top-left of the container, shrunk
		/// to the padded area. Example: container (10,10,100,50), padding 5 on all sides, size
		/// 200×20 gives (15,15,90,20). It returns RectangleF.Empty when the padding leaves no width
		/// or height.
		/// </summary>
		public static RectangleF LocateRectangle(RectangleF container, Padding pad, SizeF size)
		{
			float x = container.X + pad.Left;
			float y = container.Y + pad.Top;
			float width = Math.Min(size.Width, container.Width - pad.Left - pad.Right);
			if (width <= 0)
				return RectangleF.Empty;

			float height = Math.Min(size.Height, container.Height - pad.Top - pad.Bottom);
			if (height <= 0)
				return RectangleF.Empty;

			return new RectangleF(x, y, width, height);
		}

		/// <summary>
		/// Draws text centred on one line. When only i1 characters fit, the last two characters
		/// that fit are replaced by "..". Example: "Hello World" with 7 characters fitting becomes
		/// "Hello.. World" after the insert and "Hello.." after the cut. Nothing is drawn when the
		/// height is zero or less, or when no character fits.
		/// </summary>
		public static void DrawPartialString(Graphics g, string text, Brush brush, RectangleF rect, Font font)
		{
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;

			int i1, i2;
			if (rect.Height > 0)
			{
				g.MeasureString(text, font, rect.Size, format, out i1, out i2);

				if (i1 > 0)
				{
					if (text.Length - i1 > 0)
					{
						text = text.Insert(Math.Max(0, i1 - 2), "..");
						text = text.Substring(0, i1);
					}

					g.DrawString(text, font, brush, rect, format);
				}
			}
		}

		/// <summary>
		/// A 1:2 weighted mean that leans toward the second colour, using integer division.
		/// Example: R 30 and 90 give (30 + 180) / 3 = 70.
		/// </summary>
		public static Color GetAvgColor(Color one, Color two)
		{
			int iR = (one.R + 2 * two.R) / 3;
			int iG = (one.G + 2 * two.G) / 3;
			int iB = (one.B + 2 * two.B) / 3;

			return Color.FromArgb(iR, iG, iB);
		}

		/// <summary>
		/// vertical = true puts the halves side by side, and false stacks them. The separator gap
		/// sits between the halves. Example: width 100 with separator 10 gives two 45-wide halves,
		/// the second at X + 55.
		/// </summary>
		public static RectangleF[] SplitRectangle(RectangleF rect, float seperator, bool vertical)
		{
			RectangleF[] pair = new RectangleF[2];

			if (vertical)
			{
				float fWidth = (rect.Width - seperator) / 2;

				pair[0] = new RectangleF(rect.X, rect.Y, fWidth, rect.Height);
				pair[1] = new RectangleF(rect.X + fWidth + seperator, rect.Y, fWidth, rect.Height);
			}
			else
			{
				float fHeight = (rect.Height - seperator) / 2;

				pair[0] = new RectangleF(rect.X, rect.Y, rect.Width, fHeight);
				pair[1] = new RectangleF(rect.X, rect.Y + fHeight + seperator, rect.Width, fHeight);
			}

			return pair;
		}

		/// <summary>
		/// Lays out a label next to a bar area. Text too wide for rect is cut to the characters
		/// that fit. If the height left under the text exceeds MinVerticalBarSize, the text is
		/// centred at the bottom and diagramRect fills the space above. Otherwise the text sits at
		/// the left and diagramRect fills the space to its right. Example: rect 100×60, text 40×14,
		/// MinVerticalBarSize 20 gives 46 &gt; 20, fLeft = 33, fTop = 43 and a diagram height of
		/// 40.
		/// </summary>
		public static PointF GetTextPositions(Graphics g, Rectangle rect, ref string sToString, Font Font, out RectangleF diagramRect, out bool vertical, int MinVerticalBarSize, int MinVerticalBarWidth)
		{
			diagramRect = RectangleF.Empty;

			vertical = true;

			float fLeft, fTop;
			SizeF size = g.MeasureString(sToString, Font);

			if (size.Width > rect.Width)
			{
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.FormatFlags |= StringFormatFlags.NoClip | StringFormatFlags.NoWrap;

				int i1, i2;
				size = g.MeasureString(sToString, Font, rect.Size, format, out i1, out i2);
				sToString = sToString.Substring(0, i1);
			}

			vertical = (rect.Height - size.Height > MinVerticalBarSize);

			if (vertical)
			{
				fLeft = (rect.Width - size.Width + 6) / 2f;
				fTop = rect.Height - size.Height - 3;
				diagramRect = new RectangleF(rect.X, rect.Y, rect.Width, fTop - 3);
			}
			else
			{
				if (rect.Width - size.Width < MinVerticalBarWidth)
					return new PointF(rect.X, rect.Y);

				fLeft = 3;
				fTop = (rect.Height - size.Height + 3) / 2;
				diagramRect = new RectangleF(rect.X + fLeft + size.Width + 3, rect.Y, rect.Width - size.Width - 3, rect.Height);
			}

			return new PointF(rect.X + fLeft, rect.Y + fTop);
		}

		/// <summary>
		/// Measures the text in the control's font, wrapped at the control's width. The control's
		/// size is only the starting value and is always replaced by the measured size. A Graphics
		/// object is created and disposed on each call.
		/// </summary>
		public static SizeF MeasureString(string error, Control ctrl)
		{
			SizeF sizeF = ctrl.Size;

			using (StringFormat sf = new StringFormat())
			{
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				Font font = ctrl.Font;

				using (Graphics graphics = ctrl.CreateGraphics())
				{
					sizeF = graphics.MeasureString(error, font, ctrl.Width, sf);
				}
			}
			return sizeF;
		}

		/// <summary>
		/// Centres size inside bounds. A negative offset is clamped to 0 and the size is capped at
		/// bounds. Example: bounds 100×50 and size 40×80 give offset (30,0) and size 40×50.
		/// </summary>
		public static Rectangle CenterInRect(Rectangle bounds, Size size)
		{
			int left = (bounds.Width - size.Width) / 2;
			int top = (bounds.Height - size.Height) / 2;
			left = Math.Max(0, left);
			top = Math.Max(0, top);
			return new Rectangle(bounds.X + left, bounds.Y + top, Math.Min(bounds.Width, size.Width), Math.Min(bounds.Height, size.Height));
		}

		/// <summary>
		/// Wraps each existing line to at most width characters. Lines are broken at the last
		/// whitespace where possible, and whitespace after each break is skipped. Every output
		/// line, including the last, ends with Environment.NewLine, and empty input lines stay
		/// blank. Example: "aaa bbb ccc" at width 5 gives "aaa", "bbb" and "ccc" on separate lines.
		/// A width below 1 returns the text unchanged.
		/// </summary>
		public static string WordWrap(string text, int width)
		{
			if (width < 1)
				return text;

			int curPos;
			int nextPos;
			StringBuilder sb = new StringBuilder();

			for (curPos = 0; curPos < text.Length; curPos = nextPos)
			{
				int endPos = text.IndexOf(Environment.NewLine, curPos);

				if (endPos == -1)
				{
					nextPos = endPos = text.Length;
				}
				else
				{
					nextPos = endPos + Environment.NewLine.Length;
				}

				if (endPos > curPos)
				{
					do
					{
						int len = endPos - curPos;
						// BreakLine is only called when more than width characters remain before
						// endPos, so its lookups up to pos + max stay inside the string.
						if (len > width)
							len = BreakLine(text, curPos, width);

						sb.Append(text, curPos, len);
						sb.Append(Environment.NewLine);

						// Trim whitespace following break
						curPos += len;
						while (curPos < endPos && Char.IsWhiteSpace(text[curPos]))
							curPos++;

					} while (endPos > curPos);
				}
				else sb.Append(Environment.NewLine);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Scans back from the character at pos + max for whitespace, then back over the run of
		/// whitespace, and returns the length of the text before it. With no whitespace in range it
		/// returns max, which is a hard break.
		/// </summary>
		private static int BreakLine(string text, int pos, int max)
		{
			// Find last whitespace in line
			int i = max;

			while (i >= 0 && !Char.IsWhiteSpace(text[pos + i]))
				i--;

			// If no whitespace found, break at maximum length
			if (i < 0)
				return max;

			// Find start of whitespace
			while (i >= 0 && Char.IsWhiteSpace(text[pos + i]))
				i--;

			// Return length of text before whitespace
			return i + 1;
		}

		/// <summary>
		/// Created on the first call to GetHeaderFont. Later calls return the same instance.
		/// </summary>
		private static Font HeaderFont;

		public static Font GetHeaderFont()
		{
			if (HeaderFont == null)
				HeaderFont = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

			return HeaderFont;
		}

		/// <summary>
		/// Custom-paints the grid's header row (RowIndex &lt; 0). The cell is filled blue, or the
		/// hover colour with black text while the mouse is inside it, and drawn with a white border
		/// and centred text. The sorted column also gets a sort arrow at its right edge.
		/// </summary>
		public static void PaintGridHeaderLikeSyncfusion(DataGridViewCellPaintingEventArgs e, DataGridViewX grid)
		{
			float arrow = 8.0F;
			float arrowHeight = 6.0F;

			if (e.RowIndex < 0)
			{
				bool mouse = false;
				Color colorHeader = HeaderBlueColor;

				if (e.CellBounds.Contains(grid.PointToClient(Control.MousePosition)))
				{
					mouse = true;
					colorHeader = visualHoverColor;
				}

				using (SolidBrush bsolidcolor = new SolidBrush(colorHeader))
					e.Graphics.FillRectangle(bsolidcolor, e.CellBounds);
				e.Graphics.DrawRectangle(Pens.White, e.CellBounds); //Left Line

				using (StringFormat format = new StringFormat())
				{
					format.LineAlignment = StringAlignment.Center;
					format.Alignment = StringAlignment.Center;

					SortOrder sortOrder = PaintUtils.GetColumnSortOrder(e.ColumnIndex, grid);
					Rectangle r = e.CellBounds;
					r.Inflate(-3, -3);
					string colName = Convert.ToString(e.FormattedValue);

					float offset = arrow + 4;

					// The text area gives up 12 px to the arrow only if the text still fits.
					// Otherwise offset is set to 0, which suppresses the arrow.
					if (sortOrder != SortOrder.None)
					{
						SizeF cellStringSize = e.Graphics.MeasureString(colName, GetHeaderFont(), r.Size, format);
						if (cellStringSize.Width < r.Width - offset)
							r.Width = r.Width - (int)offset;
						else
							offset = 0;
					}

					Brush b = mouse ? Brushes.Black : Brushes.White;
					e.Graphics.DrawString(colName, GetHeaderFont(), b, r, format);

					// draw arrow
					if (sortOrder != SortOrder.None && offset > 0)
					{
						SmoothingMode oldSmoothMode = e.Graphics.SmoothingMode;
						PixelOffsetMode oldOffsetMode = e.Graphics.PixelOffsetMode;

						try
						{
							e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
							e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

							// draw arrow
							PointF[] arrowPoints = new PointF[3];
							// Ascending puts the base 3 px below the centre and the apex 3 px
							// above it, so the arrow points up. Descending flips both.
							float haalfArrow = (sortOrder == SortOrder.Descending) ? -1 : 1;
							float y = r.Y + r.Height / 2 + (haalfArrow * (arrowHeight / 2.0f));
							float arrowX = e.CellBounds.Right - arrow - 5;
							arrowPoints[0].X = arrowX;
							arrowPoints[0].Y = y;
							arrowPoints[1].X = arrowX + arrow;
							arrowPoints[1].Y = y;
							y -= haalfArrow * arrowHeight;
							arrowX += (arrow / 2.0f);
							arrowPoints[2].X = arrowX;
							arrowPoints[2].Y = y;

							e.Graphics.FillPolygon(b, arrowPoints);
						}
						finally
						{
							// The smoothing settings are restored because the Graphics object
							// belongs to the grid's paint cycle.
							e.Graphics.SmoothingMode = oldSmoothMode;
							e.Graphics.PixelOffsetMode = oldOffsetMode;
						}
					}
				}

				// Marks the event handled so the grid skips its own painting of this cell.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Reports a sort order only for the column the grid is currently sorted by. Every other
		/// column, and every column when nothing is sorted, gets None.
		/// </summary>
		public static SortOrder GetColumnSortOrder(Int32 col, DataGridViewX grid)
		{
			if (grid.SortedColumn == null)
			{
				return SortOrder.None;
			}
			else if (grid.SortedColumn.Index == col)
			{
				return grid.SortOrder;
			}
			else
			{
				return SortOrder.None;
			}
		}

		#region Enum

		/// <summary>
		/// Returns a string containg a descriptive Enum returned by reflection, either 
		/// from the Description attribute, or the enum name itself
		/// </summary>
		/// <param name="value">enum value</param>
		/// <returns>String</returns>
		public static string GetEnumDescription(Enum value)
		{
			//use reflection to retreive the attributes
			FieldInfo FI = value.GetType().GetField(value.ToString());
			// GetField returns null when ToString does not give a single member name, for example
			// an undefined number or a combination of flags. The raw ToString is returned in that
			// case.
			if (FI == null)
				return value.ToString();

			System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])FI.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

			if ((attributes != null) && (attributes.Length > 0))
				return attributes[0].Description;
			else
				return value.ToString();
		}

		#endregion

		/// <summary>
		/// returns the description of a timespan, ignoring mili seconds
		/// </summary>
		public static string GetDescriptiveTimespan(TimeSpan span, bool ignoreMiliSeconds)
		{
			// MinValue and zero both give an empty string, and a negative span gives "ERR".
			// Otherwise, when milliseconds are not ignored, the span's standard ToString is used.
			// When they are ignored, seconds are dropped: 1 day 2 h 5 min gives "1 day, 2:05
			// hours", 3 h 7 min gives "3:07 hours", and 45 s gives "0 minute".
			StringBuilder builder = new StringBuilder();

			if (span == TimeSpan.MinValue)
				return string.Empty;
			if (span.TotalMilliseconds < 0)
				return "ERR";
			if (!ignoreMiliSeconds)
			{
				if (span == TimeSpan.Zero)
					return string.Empty;
				return span.ToString();
			}


			double days = span.TotalDays;
			days = Math.Floor(days);

			if (days > 0)
			{
				builder.Append(string.Format("{0:#0} day", days));
				if (days > 1)
					builder.Append("s");

				builder.Append(", ");
				builder.Append(string.Format("{0}:{1:#00} hours", span.Hours, span.Minutes));
			}
			else if (span.Hours > 0)
			{
				builder.Append(string.Format("{0}:{1:#00} hours", span.Hours, span.Minutes));
			}
			else
			{
				int minutes = span.Minutes;
				builder.Append(string.Format("{0} minute", minutes));
				if (minutes > 1)
					builder.Append("s");
			}

			return builder.ToString();
		}

		#endregion
	}
}
