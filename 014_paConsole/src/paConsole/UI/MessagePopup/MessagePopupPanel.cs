/*
 * A WinForms user control that slides and resizes a notification panel from its current bounds to
 * target bounds, shows a message, an image and a "More" button, then slides back and hides. Popup
 * records the start bounds, sets the target and starts timerGrowth. Each tick moves position and
 * size by at most DefaultMovementInterval pixels per axis until every delta is zero. On arrival
 * while open, the button panel reappears and timerShowPopUp starts. Its tick runs the close
 * handler, which retargets to the recorded start bounds and restarts the growth timer, and the
 * last tick hides the control and raises Closed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;

namespace paConsole.UI.MessagePopup
{
	public class MessagePopupPanel : UserControl
	{
		/// <summary>
		/// Largest step in pixels per tick for each axis in Growth; a gap of 35 is covered as 10,
		/// 10, 10, 5.
		/// </summary>
		private int DefaultMovementInterval = 10;
		private bool _gradualAppear;
		private Point _targetLocation;
		private Size _targetSize;
		private bool _isClosed;
		/// <summary>
		/// Captured by Popup; the closing animation uses these as its target.
		/// </summary>
		private Point _startLocation;
		private Size _startSize;

		private System.ComponentModel.IContainer components = null;
		private PanelEx pnlTop;
		private ButtonX btnClose;
		private Panel panel1;
		private Panel panel2;
		private LabelX lblMessage;
		private PictureBox pictureBox;
		private ButtonX btnMore;
		private System.Windows.Forms.Timer timerGrowth;
		private System.Windows.Forms.Timer timerShowPopUp;

		public MessagePopupPanel()
		{
			InitializeComponent();
			GradualAppear = true;
		}

		#region Events
		public event EventHandler Closed;

		public event EventHandler MoreClick;
		#endregion

		private void DoClose()
		{
			// Close popup
			Hide();
			// Raise an event if needed
			if (Closed != null)
			{
				Closed(this, EventArgs.Empty);
			}
		}

		#region Public Methods

		/// <summary>
		/// Pop the popup up with the specified target location and size.
		/// </summary>
		/// <param name="targetLocation">The target popup location.</param>
		/// <param name="targetSize">The target popup size.</param>
		public void Popup(Point targetLocation, Size targetSize)
		{
			// Saved before retargeting so closing can return to exactly these bounds.
			_startLocation = Location;
			_startSize = Size;
			TargetLocation = targetLocation;
			TargetSize = targetSize;

			// Bring the panel to the front
			BringToFront();

			timerGrowth.Enabled = true; // start the popup
			Show(); // Show popup
		}
		#endregion

		private void btnClose_Click(object sender, EventArgs e)
		{
			// _isClosed is shared with the auto-close timer path, so a second close request is
			// ignored.
			if (_isClosed)
				return;
			_isClosed = true;
			// Without gradual mode, the control hides at once with no reverse animation.
			if (!GradualAppear)
			{
				DoClose();
				return;
			}

			// Set close
			TargetLocation = _startLocation;
			TargetSize = _startSize;
			// The final growth tick sees _isClosed set and calls DoClose.
			timerGrowth.Enabled = true; // start closing
		}

		private void btnMore_Click(object sender, EventArgs e)
		{
			// Raise an event if needed
			if (MoreClick != null)
			{
				// Subscribers are notified before the control hides.
				MoreClick(this, EventArgs.Empty);
			}
			// Close
			DoClose();
		}

		#region Properties
		/// <summary>
		/// Gets or sets the image showed in the popup window.
		/// </summary>
		public Image Image
		{
			get { return pictureBox.Image; }
			set { pictureBox.Image = value; }
		}

		/// <summary>
		/// Gets or sets the the text showed in the pop-up window.
		/// </summary>
		public string Message
		{
			get { return lblMessage.Text; }
			set { lblMessage.Text = value; }
		}

		/// <summary>
		/// Gets or sets the interval between each movement of the popup.
		/// </summary>
		public int GrowthInterval
		{
			get { return timerGrowth.Interval; }
			set { timerGrowth.Interval = value; }
		}

		/// <summary>
		/// Gets or sets the interval until notification pops up in ms.
		/// </summary>
		public int ShowPopUpInterval
		{
			get { return timerShowPopUp.Interval; }
			set { timerShowPopUp.Interval = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to popup the 
		/// popup gradually.
		/// </summary>
		public bool GradualAppear
		{
			get { return _gradualAppear; }
			set { _gradualAppear = value; }
		}

		/// <summary>
		/// Gets or sets the backcolor of the top panel.
		/// </summary>
		public Color HeaderColor
		{
			get { return pnlTop.Style.BackColor1.Color; }
			set { pnlTop.Style.BackColor1.Color = value; }
		}

		/// <summary>
		/// Gets or sets the target location.
		/// </summary>
		public Point TargetLocation
		{
			get { return _targetLocation; }
			set { _targetLocation = value; }
		}

		/// <summary>
		/// Gets or sets the target size.
		/// </summary>
		public Size TargetSize
		{
			get { return _targetSize; }
			set { _targetSize = value; }
		}
		#endregion

		private void timerGrowth_Tick(object sender, EventArgs e)
		{
			// Find the increment of location
			bool done = true; // check if we are done animating
			// The button panel stays hidden during every animation step and reappears only when
			// the panel arrives in the open state.
			panel2.Visible = false;

			// Calculate the location changes
			int XIncrement = Growth(TargetLocation.X - Location.X, ref done);
			int YIncrement = Growth(TargetLocation.Y - Location.Y, ref done);
			int HeightIncrement = Growth(TargetSize.Height - Size.Height, ref done);
			int WidthIncrement = Growth(TargetSize.Width - Size.Width, ref done);

			// Arrival is detected on the tick after the last move. For example, moving Y from 0 to
			// -25 takes steps of -10, -10 and -5, and the fourth tick finds every delta zero.
			if (done)
			{
				// turn off the timer because animation may rock
				timerGrowth.Enabled = false;

				if (_isClosed)
				{
					DoClose();
				}
				else
				{
					panel2.Visible = true;
					// Starts the auto-close countdown, which is 3000 ms by default.
					timerShowPopUp.Enabled = true;
				}

				return;
			}

			this.Location = new Point(Location.X + XIncrement, Location.Y + YIncrement);
			this.Size = new Size(Size.Width + WidthIncrement, Size.Height + HeightIncrement);
		}

		/// <summary>
		/// Returns the signed step toward zero difference. Value / ValueAbs gives the sign ±1, so
		/// the step is clamped to ±DefaultMovementInterval. A zero difference leaves done
		/// untouched.
		/// </summary>
		private int Growth(int Value, ref bool done)
		{
			if (Value == 0)
				return 0;

			// We don't stop
			done = false;

			// Calculate the direction of the growth
			int ValueAbs = Math.Abs(Value);
			if (ValueAbs > DefaultMovementInterval)
			{
				return DefaultMovementInterval * (Value / ValueAbs);
			}
			else
				return Value;
		}

		private void timeToShowPopUpTimer_Tick(object sender, EventArgs e)
		{
			// Reuses the close path. The sender and args are not read by the handler.
			btnClose_Click(null, null); //Close the popup
			timerShowPopUp.Enabled = false;
		}

		/// <summary>
		/// If the text is wider than btnMore, the button is widened up to the control's width with
		/// a fixed height of 23. The text is then cut to the characters MeasureString fits on one
		/// unwrapped line.
		/// </summary>
		public void SetButtonText(string text)
		{
			StringFormat OurStringFormat = new StringFormat();
			OurStringFormat.FormatFlags = StringFormatFlags.NoWrap;
			OurStringFormat.Alignment = StringAlignment.Center;
			OurStringFormat.LineAlignment = StringAlignment.Center;

			int maxWidth = this.Width;
			using (Graphics G = btnMore.CreateGraphics())
			{
				int chatCount;
				int linesCount;
				SizeF size = G.MeasureString(text, btnMore.Font);

				if (size.Width > btnMore.Width)
				{
					// width is set to maximum between computed and button. If more than the width, the it is set ot the width
					int newWidth = (int)Math.Max(size.Width + 1F, btnMore.Width);
					newWidth = Math.Min(newWidth, maxWidth);

					// When the control width is zero or less, the measured width is used
					// unbounded.
					Size targetSize = new Size(maxWidth <= 0 ? (int)size.Width : newWidth, 23);
					G.MeasureString
						(text,
						btnMore.Font,
						targetSize,
						OurStringFormat,
						out chatCount,
						out linesCount);

					btnMore.Size = targetSize;
					text = text.Substring(0, chatCount);
				}

				btnMore.Text = text;
			}
		}

		/// <summary>
		/// Grows the size until MeasureString reports that the whole message fits. Each pass adds
		/// height in proportion to the unfitted part plus 20, and adds 30 to the width. For
		/// example, with 200 characters, 100 fitting and height 72, the ratio is 2, so 92 is added.
		/// The loop also stops when nothing fits.
		/// </summary>
		private Size GetNewHeightAndWidth(Size inSize)
		{
			Size retVal = inSize;

			StringFormat OurStringFormat = new StringFormat();
			OurStringFormat.Alignment = lblMessage.TextAlignment;
			OurStringFormat.LineAlignment = lblMessage.TextLineAlignment;
			OurStringFormat.FormatFlags = OurStringFormat.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;

			using (Graphics G = lblMessage.CreateGraphics())
			{
				int chatCount;
				int linesCount;
				bool result = false;
				string text = this.Message;
				while (!result)
				{
					SizeF size = new SizeF(inSize.Width, inSize.Height);
					G.MeasureString(text, lblMessage.Font, size, OurStringFormat, out chatCount, out linesCount);

					if ((chatCount < text.Length) && (chatCount > 0))
					{
						double txtLeanth = (double)text.Length / (double)chatCount; // compute how many multiply is needed
						int moreHeightNeeded = (int)(inSize.Height * (txtLeanth - 1)) + 20;
						retVal.Height += moreHeightNeeded;
						retVal.Width += 30;
						inSize = retVal;
					}
					else
					{
						result = true;
					}
				}
			}
			return retVal;
		}

		protected override void Dispose(bool disposing)
		{
			// components owns both timers, so disposing them stops any pending ticks.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Docking is applied in reverse order of adding. pnlTop takes the top, panel1 the left and
		/// panel2 the bottom, and lblMessage fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pnlTop = new PanelEx();
			this.btnClose = new ButtonX();
			this.panel1 = new Panel();
			this.pictureBox = new PictureBox();
			this.panel2 = new Panel();
			this.btnMore = new ButtonX();
			this.lblMessage = new LabelX();
			this.timerGrowth = new System.Windows.Forms.Timer(this.components);
			this.timerShowPopUp = new System.Windows.Forms.Timer(this.components);
			this.pnlTop.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlTop
			// 
			this.pnlTop.CanvasColor = SystemColors.Control;
			this.pnlTop.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
			this.pnlTop.Controls.Add(this.btnClose);
			this.pnlTop.Dock = DockStyle.Top;
			this.pnlTop.Location = new Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new Size(290, 27);
			this.pnlTop.Style.Alignment = StringAlignment.Center;
			this.pnlTop.Style.BackColor1.Color = Color.Green;
			this.pnlTop.Style.BackColor2.Color = Color.White;
			this.pnlTop.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
			this.pnlTop.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
			this.pnlTop.Style.GradientAngle = 90;
			this.pnlTop.TabIndex = 0;
			// 
			// btnClose
			// 
			this.btnClose.AccessibleRole = AccessibleRole.PushButton;
			this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnClose.ColorTable = eButtonColor.Flat;
			this.btnClose.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btnClose.Location = new Point(266, 4);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(19, 17);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "X";
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pictureBox);
			this.panel1.Dock = DockStyle.Left;
			this.panel1.Location = new Point(0, 27);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(48, 108);
			this.panel1.TabIndex = 1;
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new Point(3, 3);
			this.pictureBox.Name = "pictureBox1";
			this.pictureBox.Size = new Size(40, 46);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnMore);
			this.panel2.Dock = DockStyle.Bottom;
			this.panel2.Location = new Point(48, 99);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(242, 36);
			this.panel2.TabIndex = 2;
			// 
			// btnMore
			// 
			this.btnMore.AccessibleRole = AccessibleRole.PushButton;
			this.btnMore.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnMore.ColorTable = eButtonColor.OrangeWithBackground;
			this.btnMore.Location = new Point(170, 6);
			this.btnMore.Name = "btnMore";
			this.btnMore.Size = new Size(64, 24);
			this.btnMore.Style = eDotNetBarStyle.Office2007;
			this.btnMore.TabIndex = 0;
			this.btnMore.Text = "More...";
			this.btnMore.ThemeAware = true;
			this.btnMore.Click += new EventHandler(this.btnMore_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.BackgroundStyle.Class = "";
			this.lblMessage.BackgroundStyle.CornerType = eCornerType.Square;
			this.lblMessage.Dock = DockStyle.Fill;
			this.lblMessage.Location = new Point(48, 27);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.PaddingRight = 15;
			this.lblMessage.PaddingTop = 10;
			this.lblMessage.Size = new Size(242, 72);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "<Message>";
			this.lblMessage.TextLineAlignment = StringAlignment.Near;
			this.lblMessage.WordWrap = true;
			// 
			// timerGrowth
			// 
			this.timerGrowth.Interval = 200;
			this.timerGrowth.Tick += new EventHandler(this.timerGrowth_Tick);
			// 
			// timerShowPopUp
			// 
			this.timerShowPopUp.Interval = 3000;
			this.timerShowPopUp.Tick += new EventHandler(this.timeToShowPopUpTimer_Tick);
			// 
			// MessagePopupPanel
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pnlTop);
			this.Name = "MessagePopupPanel";
			this.Size = new Size(290, 135);
			this.pnlTop.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
