/*
 * A DotNetBar button that shows the live state of one paAction. BindToAction stores the action and
 * takes the button's text and image from InstructionFactory. It then runs the status handler once
 * and subscribes it to StatusUpdated. Each update copies the action's progress into Value, picks a
 * ProgressColor from the result, repaints, and raises ActionStatusChanged. OnPaint lets ButtonX
 * draw first, then adds a thin progress strip along the bottom and an X glyph in the top-right
 * corner. The close rectangle worked out during painting is what OnClick and OnMouseMove later
 * hit-test against, so the close box only responds after the first paint.
 */
using System;
using DevComponents.DotNetBar;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace paConsole.UI.Instructions
{
    /// <summary>
    /// Adds its progress strip and close box on top of the normal ButtonX rendering rather than
    /// replacing it.
    /// </summary>
    public class ProgressButton : ButtonX
    {
        /// <summary>
        /// Side length in pixels of the square close box drawn in the top-right corner.
        /// </summary>
        private const float CLOSE_RECTANGLE_WIDTH = 11;

        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Null until BindToAction runs; the status handler and the Action property read it.
        /// </summary>
        private paAction _oAction;
        /// <summary>
        /// Last known hover state of the close box, kept so OnMouseMove repaints only when the
        /// cursor enters or leaves it.
        /// </summary>
        private bool _bCursorIsInClose;
        private Color m_FillColor;
        private int m_Value;
        private bool m_bRounded;
        private bool _bShowOnlyOnError;
        /// <summary>
        /// Left and right margin used when the painting helpers place the 16x16 image.
        /// </summary>
        private int m_iImageMargin = 3;
        /// <summary>
        /// Value is divided by this to get the filled fraction of the strip, so the default reads
        /// Value as a percentage.
        /// </summary>
        private int m_MaxValue = 100;
        private Color m_ProgressColor = Color.Green;

        public ProgressButton()
        {
            // InitializeComponent must run first because it creates the components container that
            // Dispose releases.
            this.InitializeComponent();
            this.ImagePosition = DevComponents.DotNetBar.eImagePosition.Left;
            this.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
        }

        private DateTime _oDateCreation;
        /// <summary>
        /// Plain storage: the setter keeps whatever it is given and nothing in this class reads it.
        /// </summary>
        public DateTime CreatiionDate
        {
            get { return _oDateCreation; }
            set { _oDateCreation = value; }
        }

        /// <summary>
        /// Stays empty until the first OnPaint. An empty RectangleF contains no point, so clicks
        /// and hovers before then never count as hitting the close box.
        /// </summary>
        private RectangleF _rectClose = RectangleF.Empty;
        /// <summary>
        /// Set by OnClick when the close box is hit; nothing in this class resets it.
        /// </summary>
        private bool _bClosed;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            // Unsubscribes whether or not disposing is true, so later status updates from the
            // action no longer call into this disposed control.
            if (_oAction != null)
                _oAction.StatusUpdated -= this._oAction_StatusUpdated;

            base.Dispose(disposing);
        }

        protected override void OnClick(EventArgs e)
        {
            // EventArgs carries no location, so the hit test converts the current cursor position
            // to client coordinates instead.
            if (_rectClose.Contains(this.PointToClient(Control.MousePosition)))
                _bClosed = true;

            // Click handlers run here, before CloseButtonClick, and they still run for a click on
            // the close box.
            base.OnClick(e);
            // Tests the stored flag, not this click's hit test. Once a close click has happened,
            // every later click also raises CloseButtonClick.
            if (_bClosed)
                this.OnCloseButtonClicked();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The base button is drawn first so the strip and the X are painted over it.
            base.OnPaint(pe);
            // Draw the progress
            float fPct = ((float)this.Value / (float)this.MaxValue);
            // For a 120x40 client area the strip sits at x 5, y 30, 110 wide and 6 high. With
            // Value 50 and MaxValue 100 its width becomes 55.
            float hPadding = 5;
            float vPadding = 10;
            float progressHeight = 6;

            RectangleF rectProgress = new RectangleF(this.ClientRectangle.X + hPadding, this.ClientRectangle.Bottom - vPadding,
                                    this.ClientRectangle.Width - (2 * hPadding), progressHeight);

            rectProgress.Width = rectProgress.Width * fPct;
            PaintUtils.FillRectangle2ColorBlend(pe.Graphics, rectProgress, this.ProgressColor);
            // Recomputed on every paint so it follows resizes: 3 px in from the top and right, so
            // a 120-wide button gets X 106, Y 3.
            _rectClose = new RectangleF(this.ClientRectangle.Right - CLOSE_RECTANGLE_WIDTH - 3, this.ClientRectangle.Y + 3,
                                        CLOSE_RECTANGLE_WIDTH, CLOSE_RECTANGLE_WIDTH);

            // Drawn last so the X stays visible above the progress strip.
            this.DrawCloseButton(pe);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // MouseEventArgs.Location is already in client coordinates, unlike the screen position
            // that OnClick has to convert.
            bool bCloseButtonIsInRect = _rectClose.Contains(e.Location);

            // Update if changed
            if (_bCursorIsInClose != bCloseButtonIsInRect)
            {
                _bCursorIsInClose = bCloseButtonIsInRect;
                // Invalidate(false) repaints only this control, and the repaint lets
                // DrawCloseButton add or drop the hover border.
                base.Invalidate(false);
            }
        }

        #region Painting and Drawing
        /// <summary>
        /// Paints the control as a filled button with gradient edges and the value bar below the text.
        /// </summary>
        /// <param name="pe">The PaintEventArgs that represents the OnPaint event that was raised.</param>
        private void PaintFilledButton(PaintEventArgs pe)
        {
            if (this.ClientRectangle.Width == 0 || this.ClientRectangle.Height == 0)
                return;

            RectangleF rectButton = new RectangleF(this.ClientRectangle.Location, this.ClientRectangle.Size);
            rectButton.Width -= 2;
            rectButton.Height -= 2;

            Color colorButtonGradient = PaintUtils.InterpolateColors(this.FillColor, Color.Black, 0.43f);
            float gradientHeight = 4;

            using (Brush brushButton = new SolidBrush(this.FillColor))
                PaintUtils.FillRectangle(pe.Graphics, brushButton, rectButton, eCorner.All);

            RectangleF rectGradient = new RectangleF(rectButton.X, rectButton.Y, rectButton.Width, gradientHeight);

            using (Brush lb = new LinearGradientBrush(rectGradient, colorButtonGradient, this.FillColor, LinearGradientMode.Vertical))
                PaintUtils.FillRectangle(pe.Graphics, lb, rectGradient, eCorner.UpLeft | eCorner.UpRight);

            rectGradient = new RectangleF(rectButton.X, rectButton.Y + rectButton.Height - gradientHeight, rectButton.Width, gradientHeight);
            using (Brush lb = new LinearGradientBrush(rectGradient, this.FillColor, colorButtonGradient, LinearGradientMode.Vertical))
                PaintUtils.FillRectangle(pe.Graphics, lb, rectGradient, eCorner.UpLeft | eCorner.UpRight);

            if (_rectClose.IsEmpty)
                _rectClose = new RectangleF(rectButton.Right - CLOSE_RECTANGLE_WIDTH - 1, rectButton.Y + 2,
                                            CLOSE_RECTANGLE_WIDTH, CLOSE_RECTANGLE_WIDTH);

            DrawCloseButton(pe);

            RectangleF rectImage = RectangleF.Empty;
            if (this.Image != null)
            {
                int iMargin = (int)((rectButton.Height - Image.Height) / 2);
                rectImage = PaintUtils.LocateRectangle(rectButton, new Padding(m_iImageMargin, iMargin, m_iImageMargin, iMargin),
                                                       new SizeF(16, 16));
                DrawImage(pe, rectImage);
            }

            Padding paddingText = new Padding(3 + (int)rectImage.Width, 3, 2, 3);
            RectangleF rectText = PaintUtils.LocateRectangle(rectButton, paddingText,
                                                             new SizeF(rectButton.Width - paddingText.Left, rectButton.Height - 6));

            DrawText(pe, rectText);

            // Draw the progress
            float fPct = ((float)this.Value / (float)this.MaxValue);
            RectangleF rectValue = new RectangleF(new PointF(rectButton.X + paddingText.Left, rectButton.Bottom - gradientHeight - 6),
                                                  new SizeF(rectButton.Width - 4, 6));
            rectValue.Width = rectValue.Width * fPct;
            PaintUtils.FillRectangle2ColorBlend(pe.Graphics, rectValue, this.ProgressColor);

            DrawBorder(pe, rectButton);
        }

        /// <summary>
        /// Paints the control with a value bar that covers the whole control.
        /// </summary>
        /// <param name="pe"></param>
        private void Onpaint_NOT__USED_OLD(PaintEventArgs pe)
        {
            if (this.ClientRectangle.Width == 0 || this.ClientRectangle.Height == 0)
                return;

            RectangleF rect = new RectangleF(this.ClientRectangle.Location, this.ClientRectangle.Size);

            // Calculate size/location for value bar
            float fPct = ((float)this.Value / (float)this.MaxValue);
            RectangleF rectValue = new RectangleF(rect.Location, new SizeF(fPct * rect.Width, rect.Height));

            eCorner corner  = eCorner.None;

            if (Rounded == true)
                corner = fPct >= 1.0 ? (eCorner.UpLeft | eCorner.UpRight | eCorner.DownLeft | eCorner.DownRight) : (eCorner.UpLeft | eCorner.DownLeft);

            //Draw the part of the value bar that has been filled in.
            if (fPct > 0.0)
                this.DrawValueBar(rectValue, pe.Graphics, ProgressColor, corner);

            if (fPct < 1.0)
            {
                RectangleF rectNoValue = new RectangleF(rect.X + rectValue.Width, rect.Y, rect.Width - rectValue.Width, rect.Height);

                if (Rounded == true)
                    corner = fPct == 0.0 ? (eCorner.UpLeft | eCorner.UpRight | eCorner.DownLeft | eCorner.DownRight) : (eCorner.UpRight | eCorner.DownRight);

                this.DrawValueBar(rectNoValue, pe.Graphics, FillColor, corner);
            }

            if (_rectClose.IsEmpty)
                _rectClose = new RectangleF(rect.Right - CLOSE_RECTANGLE_WIDTH - 3, rect.Y + 1,
                                            CLOSE_RECTANGLE_WIDTH, CLOSE_RECTANGLE_WIDTH);

            DrawCloseButton(pe);

            RectangleF rectImage = RectangleF.Empty;

            if (this.Image != null)
            {
                int iMargin = (int)(rect.Height - Image.Height) / 2;
                rectImage = PaintUtils.LocateRectangle(rect, new Padding(m_iImageMargin, iMargin, m_iImageMargin, iMargin),
                                                       new SizeF(16, 16));
                DrawImage(pe, rectImage);
            }

            Padding padText = new Padding((int)(3 + rectImage.Width), 3, 2, 3);
            RectangleF rectText = PaintUtils.LocateRectangle(rect, padText,
                                                             new SizeF(rect.Width - padText.Left, rect.Height - 6));

            DrawText(pe, rectText);

            this.DrawBorder(pe, rect);
        }

        /// <summary>
        /// Draws the Close button portion of the progress bar.
        /// </summary>
        /// <param name="pe">The PaintEventArgs that represents the OnPaint event that was raised.</param>
        private void DrawCloseButton(PaintEventArgs pe)
        {
            // The two diagonals are inset 2 px from the box corners; for the 11 px box they run
            // from (X+2, Y+2) to (X+9, Y+9) and back across.
            using(Pen linePen = new Pen(System.Drawing.SystemColors.ControlDark, 1.8f))
                pe.Graphics.DrawLine(linePen, _rectClose.X + 2, _rectClose.Y + 2, _rectClose.Right - 2, _rectClose.Bottom - 2);

            using (Pen linePen = new Pen(System.Drawing.SystemColors.ControlDark, 1.8f))
                pe.Graphics.DrawLine(linePen, _rectClose.Right - 2, _rectClose.Y+2, _rectClose.X + 2, _rectClose.Bottom - 2);

            // Draw border if cursor is in the rectangle
            if (_rectClose.Contains(this.PointToClient(Control.MousePosition)))
                PaintUtils.DrawRectangle(pe.Graphics, System.Drawing.SystemPens.ControlDark, _rectClose,
                                         eCorner.All, 2);

        }

        /// <summary>
        /// Draws the border.
        /// </summary>
        /// <param name="pe">The PaintEventArgs that represents the OnPaint event that was raised.</param>
        /// <param name="rectBounds">The rectangle to draw the border around.</param>
        private void DrawBorder(PaintEventArgs pe, RectangleF rectBounds)
        {
            // Float bounds are truncated to whole pixels before drawing.
            Rectangle rect = new Rectangle((int) rectBounds.X, (int) rectBounds.Y, (int) rectBounds.Width, (int) rectBounds.Height);
            pe.Graphics.DrawRectangle(SystemPens.ControlDark, rect);

            //Draw drop shadow lines
            pe.Graphics.DrawLine(Pens.Black, rect.X + 1, rect.Bottom + 1, rect.Right + 1, rect.Bottom + 1);
            pe.Graphics.DrawLine(SystemPens.ControlDarkDark, rect.X + 2, rect.Bottom + 2, rect.Right + 2, rect.Bottom + 2);
            pe.Graphics.DrawLine(Pens.Black, rect.Right + 1, rect.Y + 1, rect.Right + 1, rect.Bottom + 1);
            pe.Graphics.DrawLine(SystemPens.ButtonShadow, rect.Right + 2, rect.Y + 2, rect.Right + 2, rect.Bottom + 2);
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="pe">The PaintEventArgs that represents the OnPaint event that was raised.</param>
        /// <param name="rectImage">The rectangle to draw the image in.</param>
        private void DrawImage(PaintEventArgs pe, RectangleF rectImage)
        {
            // Returns without drawing when there is no image or no placement rectangle.
            if (this.Image == null || rectImage == RectangleF.Empty)
                return;
            
            pe.Graphics.DrawImage(this.Image, rectImage);
        }

        /// <summary>
        /// Draws the progress bar text
        /// </summary>
        /// <param name="pe">The PaintEventArgs that represents the OnPaint event that was raised.</param>
        /// <param name="rectText">The rectangle to draw the text in.</param>
        private void DrawText(PaintEventArgs pe, RectangleF rectText)
        {
            using (Brush brushFont = new SolidBrush(this.ForeColor))
                PaintUtils.DrawPartialString(pe.Graphics, this.Text, brushFont,
                                             rectText, this.Font);
        }

        /// <summary>
        /// Draws the value bar.
        /// </summary>
        /// <param name="rect">The area in which to draw the value bar.</param>
        /// <param name="gr">The Graphics control to draw on.</param>
        /// <param name="valueBarColor">The color of the value bar.</param>
        /// <param name="corners">The corners to make rounded.</param>
        private void DrawValueBar(RectangleF rect, Graphics gr, Color valueBarColor, eCorner corners)
       {
            Color topColor = valueBarColor;
            // The bottom of the gradient is the bar color blended toward white with factor 0.15, a
            // slightly lighter shade than the top.
            Color bottomColor = PaintUtils.InterpolateColors(topColor, Color.White, .15f);

            using (Brush angleBrush = new LinearGradientBrush(rect, topColor, bottomColor, LinearGradientMode.Vertical))
                PaintUtils.FillRectangle(gr, angleBrush, rect, corners);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the fill color of the progress bar control.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return m_FillColor;
            }
            set
            {
                // Setters only store the value and don't invalidate, so a change shows up on the
                // next repaint.
                m_FillColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the progress bar control.
        /// </summary>
        public int MaxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                // No range check. Value is divided by this value when the strip is drawn.
                m_MaxValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the progress bar control's current value.
        /// </summary>
        public int Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Stored as given with no clamping, so a Value above MaxValue gives a fraction
                // greater than 1 when the strip width is computed.
                m_Value = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the corners of the value bar are rounded.
        /// </summary>
        public bool Rounded
        {
            get
            {
                return m_bRounded;
            }
            set
            {
                m_bRounded = value;
            }
        }

        /// <summary>
        /// Gets or sets the bar color of the progress bar control.
        /// </summary>
        public Color ProgressColor
        {
            get
            {
                return m_ProgressColor;
            }
            set
            {
                m_ProgressColor = value;
            }
        }

        /// <summary>
        /// Show the progress only on error, otherwise hide it
        /// </summary>
        public bool ShowOnlyOnError
        {
            // Read by BindToAction, which hides the button, and by the status handler, which shows
            // it again on Error.
            get { return _bShowOnlyOnError; }
            set { _bShowOnlyOnError = value; }
        }

        /// <summary>
        /// Read-only; it returns null until BindToAction has run.
        /// </summary>
        public paAction Action
        {
            get { return _oAction; }
        }
        #endregion

        public void BindToAction(paAction oAction, bool showOnlyOnError)
        {
            _oAction = oAction;

            this.ShowOnlyOnError = showOnlyOnError;

            // When a handler is registered for the instruction id, its title replaces the action's
            // own Title as the button text.
            ActionEventHandler brokerHandler = InstructionFactory.CreateFactory().GetActionEventHandler(_oAction.InstructionId);
            this.Text = (brokerHandler == null) ? _oAction.Title :
                        brokerHandler.GetActionTitle(_oAction.InstructionId);

            // May be null if neither image lookup finds anything, in which case the button shows
            // no image.
            this.Image = GetButtonImage(oAction);

            // Bind to events
            _oAction_StatusUpdated(null,null);
            // The direct call on the line above fills in Value, color and tooltip straight away
            // rather than waiting for the first StatusUpdated.
            _oAction.StatusUpdated += this._oAction_StatusUpdated;

            // The button is hidden here; only the Error branch of the status handler makes it
            // visible again.
            if (ShowOnlyOnError == true )
                this.Visible = false;
        }

        private Image GetButtonImage(paAction oAction)
        {
            // Tries the instruction image first and falls back to the procedure image for the same
            // id.
            Image imgRet = InstructionFactory.CreateFactory().ImageProvider.GetInstructionImage(oAction.InstructionId);

            if (imgRet == null)
                imgRet = InstructionFactory.CreateFactory().ImageProvider.GetProcedureImage(oAction.InstructionId);

            return imgRet;
        }

        private void _oAction_StatusUpdated(object sender, EventArgs e)
        {
            // A true result ends this call, so the control updates below run only when
            // QueueSafeInvoke returns false.
            if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))    // Queue a UI thread update if required
                return;

            // The action's progress is copied unscaled, so it is read against MaxValue, 100 unless
            // changed.
            this.Value = _oAction.iProgress;
            Color newColor = Color.White;
            // Tooltip takes the action message; the default branch clears it, so only Warning,
            // CompleteWithError and Error keep a tooltip.
            this.Tooltip = _oAction.sMessage;
            switch (_oAction.eResult)
            {
                case eActionResult.Warning:
                    newColor = Color.Goldenrod;
                    break;
                case eActionResult.CompleteWithError:
                    newColor = Color.Goldenrod;
                    break;
                case eActionResult.Error:
                    newColor = Color.Red;
                    // Only Error reveals a button hidden by ShowOnlyOnError; Warning and
                    // CompleteWithError leave it hidden.
                    if( this.ShowOnlyOnError == true )
                        this.Visible = true;
                    break;
                default:
                    // Any other result gets chartreuse blended toward black by 0.25, a darker
                    // green.
                    newColor = PaintUtils.InterpolateColors(Color.Chartreuse, Color.Black, .25f);
                    this.Tooltip = null;
                    break;
            }

            this.ProgressColor = newColor;

            //Invalidate so that the progress bar is paint again
            this.Invalidate(false);

            // Raised after the color and repaint request, so listeners see the updated button
            // state.
            this.OnActionStatusUpdated();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #region event ActionStatusUpdated handling

        /// <summary>
        /// Raised after each status update that reaches the UI code, including the first sync in
        /// BindToAction.
        /// </summary>
        public event EventHandler<ActionEventArgs> ActionStatusChanged;

        private void OnActionStatusUpdated()
        {
            // Raise event
            if (this.ActionStatusChanged != null)
                this.ActionStatusChanged(
                    this, new ActionEventArgs() { oAction = _oAction, ShowInProgressOnlyOnError = this.ShowOnlyOnError });
        }
        #endregion

        #region Event close button click
        /// <summary>
        /// Raised from OnClick after the normal Click event whenever the closed flag is set.
        /// </summary>
        public event EventHandler CloseButtonClick;

        private void OnCloseButtonClicked()
        {
            if (this.CloseButtonClick != null)
                this.CloseButtonClick(this, System.EventArgs.Empty );
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// True once any click has landed in the close box; it stays true for the life of the
        /// control.
        /// </summary>
        public bool Closed
        {
            get { return _bClosed; }
        }
        #endregion
    }

    /// <summary>
    /// Event Args for the ActionStatusChanged event handling
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        private paAction _oAction;

        private bool _bShowInProgressOnlyOnError;

        /// <summary>
        /// Empty constructor; callers fill both properties with an object initializer, as
        /// OnActionStatusUpdated does.
        /// </summary>
        public ActionEventArgs()
        {

        }

        public paAction oAction
        {
            get { return _oAction; }
            set { _oAction = value; }
        }

        public bool ShowInProgressOnlyOnError
        {
            get { return _bShowInProgressOnlyOnError; }
            set { _bShowInProgressOnlyOnError = value; }
        }
    }

}
