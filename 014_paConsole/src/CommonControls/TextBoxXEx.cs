namespace CommonControls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using DevComponents.DotNetBar.Controls;

	/// <summary>
	/// Extended version of TextBoxX wiht more tools and functionality
	/// </summary>
	public partial class TextBoxXEx : TextBoxX
	{
		#region private data memebers

		private int _lineHeight;
		private int _charWidth;
		private int _clickableStartX;
		private int _clickableEndX;
		private int _clickableStartY;
		private int _clickableEndY;
		private string _clickableText;
		private MouseEventHandler _clickableMouseEvent;

		#endregion

		/// <summary>
		/// Default CTOR
		/// </summary>
		public TextBoxXEx()
			: base()
		{
			InitializeComponent();

			this.MouseClick += new MouseEventHandler(this.TextBoxXEx_MouseClick);
			this.MouseMove += new MouseEventHandler(this.TextBoxXEx_MouseMove);
		}

		/// <summary>
		/// Dfeault event handler of TextBoxXEx's MouseMove event
		/// </summary>
		/// <param name="sender">TextBoxXEx</param>
		/// <param name="e"></param>
		private void TextBoxXEx_MouseMove(object sender, MouseEventArgs e)
		{
			// Without clickable text no region has been computed, so the cursor is left alone.
			if (String.IsNullOrEmpty(this.ClickableText)) return;

			Point point = e.Location;

			// The second test accepts points up to 4 pixels left of the start; together with the
			// first it means any X from start minus 4 onward counts, as the end X is never
			// checked.
			if ((point.X >= this._clickableStartX || (point.X - this._clickableStartX) > -5)
				&& (point.Y >= this._clickableStartY && point.Y <= this._clickableEndY))
			{
				this.Cursor = Cursors.Hand;
			}
			else
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Default event handler of TextBoxXEx's MousClick event
		/// </summary>
		/// <param name="sender">TextBoxXEx</param>
		/// <param name="e"></param>
		private void TextBoxXEx_MouseClick(object sender, MouseEventArgs e)
		{
			if (String.IsNullOrEmpty(this.ClickableText)) return;

			Point point = e.Location;

			// Same hit area as the hand cursor in MouseMove, so a click fires exactly where the
			// cursor shows a hand.
			if ((point.X >= this._clickableStartX || (point.X - this._clickableStartX) > -5)
				&& (point.Y >= this._clickableStartY && point.Y <= this._clickableEndY))
			{
				if (this._clickableMouseEvent != null)
				{
					this._clickableMouseEvent(sender, e);
				}
			}
		}

		/// <summary>
		/// Removes the clickable ability from a portion of text
		/// </summary>
		public void ClearClickable()
		{
			// Clearing the text also disables hit testing, since both mouse handlers return early
			// on an empty value.
			this.ClickableText = String.Empty;
			this._clickableMouseEvent = null;
		}

		#region Properties

		/// <summary>
		/// Text portion that will be clickable
		/// </summary>
		[Browsable(true)]
		public string ClickableText
		{
			get
			{
				return this._clickableText;
			}
			set
			{
				this._clickableText = value;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// current control's MouseClick implmentation so the client can use it
		/// </summary>
		[Browsable(true)]
		public event MouseEventHandler ClickableTextMouseClick
		{
			add
			{
				this._clickableMouseEvent += value;
			}
			remove
			{
				this._clickableMouseEvent -= value;
			}
		}

		#endregion

		/// <summary>
		/// Default implementation for the OnTextChnaged event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnTextChanged(EventArgs e)
		{
			// The region is only recomputed while clickable text is set; text changed beforehand
			// leaves the old bounds in place.
			if (String.IsNullOrEmpty(this.ClickableText)) return;

			this.Font.ToHfont();

			int line = 0;
			int found = -1;

			// Only the first line containing the text is used; later occurrences are never
			// clickable.
			foreach (string capacityLine in this.Lines)
			{
				found = capacityLine.IndexOf(this.ClickableText);
				if (found != -1)
				{
					this._lineHeight = this.Font.Height;
					// Character width is estimated from point size, not measured: a 9 pt font
					// gives (int)6.03 = 6 px, so a match at column 10 starts at X = 60.
					this._charWidth = (int)(this.Font.SizeInPoints * 0.67);

					// Y bounds assume no scrolling and a uniform line height taken from the font.
					this._clickableStartY = line * this._lineHeight;
					this._clickableEndY = this._clickableStartY + this._lineHeight;

					this._clickableStartX = found * this._charWidth;
					this._clickableEndX = this._clickableStartX + 5 * this._charWidth;

					return;
				}
				line++;
			}
		}

	}
}
