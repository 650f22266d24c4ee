using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Charts
{
    /// <summary>
    /// PictureBox that paints a value bar into its own bitmap; subclasses decide margins and
    /// per-pixel colour.
    /// </summary>
    public abstract class sxChartBase : PictureBox
    {
        protected float _fCurValue;
        protected sxChartBaseDesign _oDesign;

        private sxChartBaseDesign _oDesignBackup;
        /// <summary>
        /// True while the chart uses its own copy of the design rather than the shared one.
        /// </summary>
        private bool _bOwnDesign;

        protected Bitmap _oBM;
        protected int _iWidth;
        protected int _iHeight;
        protected float _fMaxValue;

        /// <summary>
        /// The actual drawing space where the visible design occours
        /// </summary>
        /// <returns></returns>
        protected abstract Size ActualDrawingSpace { get; } 

        /// <summary>
        /// Sets the design basic draw-ables as independent, i.e. some design specific options are changed
        /// </summary>
        protected abstract void SetIndependentDesign();

        /// <summary>
        /// Tells the main draw-method if a given pixel is in margin
        /// </summary>
        /// <returns></returns>
        protected abstract bool IsInMargin(int x, int y);

        /// <summary>
        /// Main external draw method that determines the final output
        /// </summary>
        protected abstract void Draw();

        /// <summary>
        /// Initializes a new instance of the <see cref="sxChartBase"/> class.
        /// </summary>
        /// <param name="oDesign">The design of the chart. INHERITED.</param>
        /// <param name="iMaxValue">The maximum value of the chart.</param>
        internal sxChartBase(sxChartBaseDesign oDesign, float iMaxValue)
            : base()
        {
            // The backup keeps the shared design so that switching independence off can restore
            // it.
            _oDesign = oDesign;
            _oDesignBackup = oDesign;
            _fMaxValue = iMaxValue;

            // Any redraw-raising change to the design rebuilds the bitmap at the current size.
            _oDesign.evntDesignUpdated += new sxChartBaseDesign.dlgDesignUpdated(ResizeControl);
            Resize += new EventHandler(sxLEDBase_Resize);
            // No draw here, because subclass fields set after the base constructor are not ready
            // yet.
            CreateNewBitmap(false);
        }

        public sxChartBase()
        {
        }

        /// <summary>
        /// Gets or sets the design.
        /// </summary>
        /// <value>
        /// The design.
        /// </value>
        public sxChartBaseDesign oDesign
        {
            get
            {
                return this._oDesign;
            }
            set
            {
                // Reassigning the same instance skips a redraw; the event subscription stays on
                // the original design.
                if (ReferenceEquals(_oDesign, value))
                    return;

                _oDesign = value;

                Draw();
            }
        }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        /// <value>
        /// As a float value. The current value.
        /// </value>
        public virtual float fCurValue
        {
            get
            {
                return this._fCurValue;
            }
            set
            {
                if (_fCurValue == value) return;

                // When bAutoMaximum is on, the max grows to fit larger values; otherwise values
                // above max fill the whole bar.
                if (value > _fMaxValue)
                    if (_oDesign.bAutoMaximum)
                        _fMaxValue = value;

                _fCurValue = value;

                Draw();
            }
        }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        /// <value>
        /// As a float value.
        /// </value>
        public float fMaxValue
        {
            get
            {
                return _fMaxValue;
            }
            set
            {
                if (_fMaxValue == value) return;

                _fMaxValue = value;

                Draw();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="sxChartBase"/> has independent design.
        /// </summary>
        /// <value>
        ///   <c>true</c> when bar has an idependent design; otherwise, <c>false</c>.
        /// </value>
        public bool bIndependentDesign
        {
            get
            {
                return _bOwnDesign;
            }
            set
            {
                // Turning independence off drops the private copy and returns to the design given
                // at construction.
                if (value)
                    SetIndependentDesign();
                else
                    _oDesign = _oDesignBackup;
                // The flag is set after the switch has taken place.
                _bOwnDesign = value;
            }
        }

        /// <summary>
        /// Gets the chart image.
        /// </summary>
        /// <value>
        /// The chart image.
        /// </value>
        public Image ChartImage
        {
            get
            {   lock (this)
                {   return _oBM;
                }
            }
        }

        /// <summary>
        /// Gets the width of bitmap.
        /// </summary>
        /// <value>
        /// The width of the bitmap.
        /// </value>
        public int iCurrentWidth { get { return _iWidth; } }

        ///  <summary>
        ///  Gets the height of bitmap.
        ///  </summary>
        ///  <value>
        ///  The height of the bitmap.
        ///  </value>
        public int iCurrentHeight { get { return _iHeight; } }

        #region Overrides
        void sxLEDBase_Resize(object sender, EventArgs e)
        {
            CreateNewBitmap(true);
        }

        private delegate void dlDrawCompleted();

        /// <summary>
        /// Creates the new bitmap.
        /// </summary>
        /// <param name="draw">whether to draw or not</param>
        private void CreateNewBitmap(bool draw)
        {   lock (this)
            {               if (this.Container == null)
                {   if (_iWidth == 0 || _iHeight == 0)
                    {   _iHeight = this.Height;
                        _iWidth = this.Width;
                    }
                }
                else
                {   _iHeight = this.Height;
                    _iWidth = this.Width;
                }
                // A width or height of 0 makes the Bitmap constructor throw.
                _oBM = new Bitmap(_iWidth, _iHeight);
                if (draw)
                    Draw();
            }
        }

        /// <summary>
        /// Sets the size.
        /// </summary>
        /// <param name="iWidth">The width.</param>
        /// <param name="iHeight">The height.</param>
        private void CreateNewBitmap(int iWidth, int iHeight)
        {   lock (this)
            {   if (_oBM != null)
                    _oBM.Dispose();

                _oBM = new Bitmap(iWidth, iHeight);

                _iWidth = iWidth;
                _iHeight = iHeight;

                Draw();
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Calculates the coordinates to place the text accordingly
        /// </summary>
        /// <param name="sValue">String to calculate.</param>
        /// <returns>The pixel where the string should start</returns>
        private Point GetTextCoordinates(string sValue)
        {
            Point vertical = new Point();

            switch (_oDesign.eTextAllignVertical)
            {   case sxChartBaseDesign.e_TextAllignmentVertical.LOWER:
                    vertical.Y = ActualDrawingSpace.Height - MeasureText(sValue).Height;
                    break;

                case sxChartBaseDesign.e_TextAllignmentVertical.MIDDLE:
                    // Centring example: a height of 22 and text 13 high gives y = 11 - 6 = 5.
                    vertical.Y = ActualDrawingSpace.Height / 2 - MeasureText(sValue).Height / 2;
                    break;

                case sxChartBaseDesign.e_TextAllignmentVertical.UPPER:
                    vertical.Y = 0;
                    break;
            }

            switch (_oDesign.eTextAllignHorizontal)
            {   case sxChartBaseDesign.e_TextAllignmentHorizontal.LEFT:
                    vertical.X = 0;
                    break;

                case sxChartBaseDesign.e_TextAllignmentHorizontal.CENTER:
                    vertical.X = ActualDrawingSpace.Width / 2 - MeasureText(sValue).Width / 2;
                    break;

                case sxChartBaseDesign.e_TextAllignmentHorizontal.RIGHT:
                    vertical.X = ActualDrawingSpace.Width - MeasureText(sValue).Width;
                    break;
            }
            return vertical;
        }

        /// <summary>
        /// Calculate the height of a string.
        /// </summary>
        /// <param name="sValue">The string.</param>
        /// <returns></returns>
        private Size MeasureText(string sValue)
        {
            return TextRenderer.MeasureText(sValue, _oDesign.oTextFont);
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        protected void SetImage()
        {   lock (this)
            {   try
                {   if (_oDesign.bShowCurValue)
                    {   Graphics _oGrfx = Graphics.FromImage(_oBM);
                        SolidBrush _oTextBrush = new SolidBrush(_oDesign.oTextBrashColor);

                        // The format string is applied, not iDecimalDigits; the default
                        // "{0:0,0.###}" shows 5 as 05 and 1234.5 as 1,234.5.
                        string sCurValue = String.Format(_oDesign.sNumberFormat, _fCurValue) + _oDesign.sValueDisplaySuffix;

                        _oGrfx.DrawString(sCurValue
                                        , _oDesign.oTextFont
                                        , _oTextBrush
                                        , GetTextCoordinates(sCurValue));
                    }
                }

                catch (Exception ex)
                {   CalnoRix.API.apiHelperFunctions.OutputDebugString("[sxChartBase][SetImage]:" + CalnoRix.General.sxDebug.GetRecursiveException(ex, ";"));
                }
            }
        }

        /// <summary>
        /// Gets the color of the forground drawing at a given line<br/>
        /// Calculates color in - between the two gradients given in properties.<br/>
        /// </summary>
        /// <param name="iLine">The line to calculate color for.</param>
        /// <param name="eDirection">The direction.</param>
        /// <returns>Color at specified Y line</returns>
        protected Color GetFGColor(int iLine, sxChartBarDesign.e_ChartDirection eDirection)
        {   if (eDirection == sxChartBarDesign.e_ChartDirection.VERTICAL)
                iLine = _iHeight - iLine; //Makes sure draws starts from bottom

            int r1, g1, b1, r2, g2, b2;

            if (_oDesign.bReverseGradient)
            {   r1 = Convert.ToInt16(_oDesign.oFGGradientEnd.R);
                g1 = Convert.ToInt16(_oDesign.oFGGradientEnd.G);
                b1 = Convert.ToInt16(_oDesign.oFGGradientEnd.B);
                r2 = Convert.ToInt16(_oDesign.oFGGradientStart.R);
                g2 = Convert.ToInt16(_oDesign.oFGGradientStart.G);
                b2 = Convert.ToInt16(_oDesign.oFGGradientStart.B);
            }
            else
            {   r1 = Convert.ToInt16(_oDesign.oFGGradientStart.R);
                g1 = Convert.ToInt16(_oDesign.oFGGradientStart.G);
                b1 = Convert.ToInt16(_oDesign.oFGGradientStart.B);
                r2 = Convert.ToInt16(_oDesign.oFGGradientEnd.R);
                g2 = Convert.ToInt16(_oDesign.oFGGradientEnd.G);
                b2 = Convert.ToInt16(_oDesign.oFGGradientEnd.B);
            }


            // Channel delta from start to end, for example 35 to 255 gives 220.
            int r3 = (r1 - r2) * -1;
            int g3 = (g1 - g2) * -1;
            int b3 = (b1 - b2) * -1;

            int iLength = eDirection == sxChartBarDesign.e_ChartDirection.VERTICAL ? _iHeight : _iWidth;
            // fCur runs from 0 at the bar's origin to 1 at its far end.
            float fCur = Convert.ToSingle(iLine) / Convert.ToSingle(iLength); //Form back to original color pos (0 = bottom)

            // For a red channel at fCur 0.5: 35 + 110 = 145. A value rounding past 255 would make
            // FromArgb throw.
            int r = r1 + Convert.ToInt16((r3 * fCur));
            int g = g1 + Convert.ToInt16((g3 * fCur));
            int b = b1 + Convert.ToInt16((b3 * fCur));

            return Color.FromArgb(r, g, b);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// nice function which sets the gradient to ForeColor.
        /// </summary>
        public void ResetColors()
        {   
            // The form's ForeColor is only read once the control has a handle and sits on a form;
            // otherwise nothing changes.
            if (this.IsHandleCreated)
            {
                if (this.FindForm() != null)
                {
                    // These setters raise ReDraw, so the chart redraws up to three times here.
                    _oDesign.oBKGColor = Color.Transparent;
                    _oDesign.oFGGradientStart = this.FindForm().ForeColor;
                    _oDesign.oFGGradientEnd = this.FindForm().ForeColor;
                }
            }
        }


        /// <summary>
        /// Redraws the control
        /// </summary>
        public void ResizeControl()
        {
            // Rebuilds the bitmap from the control's current size and redraws.
            CreateNewBitmap(true);
        }

        /// <summary>
        /// Sets the new size of the component, redrawing it.
        /// </summary>
        /// <param name="iWidth">The width.</param>
        /// <param name="iHeight">The height.</param>
        public void SetSize(int iWidth, int iHeight)
        {   CreateNewBitmap(iWidth, iHeight);
        }
        #endregion
    }

    /// <summary>
    /// Shared display settings; most setters raise evntDesignUpdated only when the value actually
    /// changes.
    /// </summary>
    public class sxChartBaseDesign
    {

        private dlgDesignUpdated evntDesignUpdatedEvent;

        protected int _iMarginSize;
        protected Color _oBKGColor = Color.Black;
        protected Color _oFGGradientStart = Color.FromArgb(35, 35, 35);
        protected Color _oFGGradientEnd = Color.FromArgb(255, 35, 35);
        protected bool _bReverseGradient;

        private bool _bAutoMaximum = true;
        private int _iInitialWidth = 100;
        private int _iInitialHeight = 22;
        private bool _bShowCurValue = true;

        private e_TextAllignmentHorizontal _eTextAlignHorizontal = e_TextAllignmentHorizontal.CENTER;
        private e_TextAllignmentVertical _eTextAlignVertical = e_TextAllignmentVertical.MIDDLE;
        private Font _oFont = new Font("Microsoft Sans Serif", 8.25F);
        private Color _oTextBrashColor = Color.White;
        private string _sValueDisplaySuffix;
        private int _iDecimalDigits;
        private string _sNumberFormat = "{0:0,0.###}";

        public delegate void dlgDesignUpdated();
#pragma warning disable 67
        /// <summary>
        /// Lock-free add and remove: the compare-and-swap loop retries until no other thread has
        /// changed the list in between.
        /// </summary>
        public event dlgDesignUpdated evntDesignUpdated
        {
            add
            {
                dlgDesignUpdated oldHandler;
                dlgDesignUpdated assumedHandler;

                do
                {
                    // Copy the old value, because it might be changed by another thread
                    // before our exchange has finished.
                    oldHandler = this.evntDesignUpdatedEvent;

                    // Construct the new delegate
                    dlgDesignUpdated newHandler = (dlgDesignUpdated)Delegate.Combine(oldHandler, value);

                    // Exchange old and new. 
                    assumedHandler = System.Threading.Interlocked.CompareExchange<dlgDesignUpdated>(
                        ref this.evntDesignUpdatedEvent, newHandler, oldHandler);

                    // If our exchange did not succeed (i.e. our old value is not what it used to be,
                    // it was changed by another thread), then retry.
                    // You can only exit the loop if the exchange happens atomically without
                    // interference from another thread.
                } while (assumedHandler != oldHandler);
            }
            remove
            {
                dlgDesignUpdated oldHandler;
                dlgDesignUpdated assumedHandler;

                do
                {
                    oldHandler = this.evntDesignUpdatedEvent;
                    dlgDesignUpdated newHandler = (dlgDesignUpdated)Delegate.Remove(oldHandler, value);
                    assumedHandler = System.Threading.Interlocked.CompareExchange<dlgDesignUpdated>(
                        ref this.evntDesignUpdatedEvent, newHandler, oldHandler);
                } while (assumedHandler != oldHandler);
            }
        }
#pragma warning restore 67

        #region Horisonal and vertical x position alignment enums
        public enum e_TextAllignmentHorizontal
        {
            LEFT,
            CENTER,
            RIGHT
        }
        public enum e_TextAllignmentVertical
        {
            UPPER,
            MIDDLE,
            LOWER
        }
        #endregion

        public sxChartBaseDesign()
        {
        }
        /// <summary>
        /// Copies nothing; the handlers run on the calling thread.
        /// </summary>
        protected void ReDraw()
        {   if (evntDesignUpdatedEvent != null)
                evntDesignUpdatedEvent();
        }

        // Returns a new instance of sxChartBaseDesign
        protected sxChartBaseDesign CopyBase()
        {   return  new sxChartBaseDesign
            {
                _iMarginSize = _iMarginSize,

                _oBKGColor = _oBKGColor,
                _oFGGradientStart = _oFGGradientStart,
                _oFGGradientEnd = _oFGGradientEnd,

                _bAutoMaximum = _bAutoMaximum,

                _iInitialWidth = _iInitialWidth,
                _iInitialHeight = _iInitialHeight,

                _bReverseGradient = _bReverseGradient,

                _bShowCurValue = _bShowCurValue,
                _eTextAlignHorizontal = _eTextAlignHorizontal,
                _eTextAlignVertical = _eTextAlignVertical,

                _iDecimalDigits = _iDecimalDigits,

                _oTextBrashColor = _oTextBrashColor,

                _oFont = _oFont,

                _sValueDisplaySuffix = _sValueDisplaySuffix
            };
        }

        /// <summary>
        /// Gets or sets the numeric string (@see String.Format).
        /// </summary>
        /// <value>
        /// The numeric string.
        /// </value>
        public string sNumberFormat
        {
            get
            {
                return _sNumberFormat;
            }
            set
            {
                if (_sNumberFormat == value)
                    return;

                _sNumberFormat = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        /// <value>
        /// The color of the background.
        /// </value>
        public Color oBKGColor
        {
            get
            {
                return _oBKGColor;
            }
            set
            {
                if (_oBKGColor == value)
                    return;

                _oBKGColor = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the gradient start color.
        /// </summary>
        /// <value>
        /// The start color of the FG gradient.
        /// </value>
        public Color oFGGradientStart
        {
            get
            {
                return _oFGGradientStart;
            }
            set
            {
                if (_oFGGradientStart == value)
                    return;

                _oFGGradientStart = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the gradient end color.
        /// </summary>
        /// <value>
        /// The end color of the FG gradient.
        /// </value>
        public Color oFGGradientEnd
        {
            get
            {
                return _oFGGradientEnd;
            }
            set
            {
                if (_oFGGradientEnd == value)
                    return;

                _oFGGradientEnd = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the margin size.
        /// </summary>
        /// <value>
        /// The margin size.
        /// </value>
        public int iMarginSize
        {
            get
            {
                return _iMarginSize;
            }
            set
            {
                if (_iMarginSize == value)
                    return;

                _iMarginSize = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the maximum value 
        /// should update with the current value when greater
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic maximum]; otherwise, <c>false</c>.
        /// </value>
        public bool bAutoMaximum
        {
            get
            {
                return _bAutoMaximum;
            }
            set
            {
                // No redraw here; the new setting only takes effect on the next value change.
                _bAutoMaximum = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show current value].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show current value]; otherwise, <c>false</c>.
        /// </value>
        public bool bShowCurValue
        {
            get
            {
                return _bShowCurValue;
            }
            set
            {
                if (_bShowCurValue == value)
                    return;

                _bShowCurValue = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the color of the text brash.
        /// </summary>
        /// <value>
        /// The color of the text brash.
        /// </value>
        public Color oTextBrashColor
        {
            get
            {
                // An empty colour is turned into gray when read, so an unset brush never draws
                // invisible text.
                if (_oTextBrashColor == Color.Empty)
                    _oTextBrashColor = Color.Gray;
                return _oTextBrashColor;
            }
            set
            {
                if (_oTextBrashColor == value)
                    return;

                // Changing the text colour does not redraw by itself.
                _oTextBrashColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the e_ text alignment horizontal.
        /// </summary>
        /// <value>
        /// The e_ text alignment horizontal.
        /// </value>
        public e_TextAllignmentHorizontal eTextAllignHorizontal
        {
            get
            {
                return _eTextAlignHorizontal;
            }
            set
            {
                if (_eTextAlignHorizontal == value)
                    return;

                _eTextAlignHorizontal = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the e_ text alignment vertical.
        /// </summary>
        /// <value>
        /// The e_ text alignment vertical.
        /// </value>
        public e_TextAllignmentVertical eTextAllignVertical
        {
            get
            {
                return _eTextAlignVertical;
            }
            set
            {
                if (_eTextAlignVertical == value)
                    return;

                _eTextAlignVertical = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the text font.
        /// </summary>
        /// <value>
        /// The text font.
        /// </value>
        public Font oTextFont
        {
            get
            {
                return _oFont;
            }
            set
            {
                // Fonts are compared by reference, so an equal but separate Font still triggers a
                // redraw.
                if (_oFont == value)
                    return;

                _oFont = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the value display suffix.
        /// </summary>
        /// <value>
        /// The value display suffix.
        /// </value>
        public string sValueDisplaySuffix
        {
            get
            {
                return _sValueDisplaySuffix;
            }
            set
            {
                if (_sValueDisplaySuffix == value)
                    return;

                _sValueDisplaySuffix = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the number of decimal digits to display.
        /// </summary>
        /// <value>
        /// The decimal digits.
        /// </value>
        public int iDecimalDigits
        {
            get
            {
                return _iDecimalDigits;
            }
            set
            {
                if (_iDecimalDigits == value)
                    return;

                _iDecimalDigits = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to reverse the gradient.
        /// </summary>
        /// <value>
        ///   <c>true</c> if it should reverse the gradient; otherwise, <c>false</c>.
        /// </value>
        public bool bReverseGradient
        {
            get
            {
                return _bReverseGradient;
            }
            set
            {
                if (_bReverseGradient == value)
                    return;

                _bReverseGradient = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the width of the control.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int iInitialWidth
        {
            get
            {
                return _iInitialWidth;
            }
            set
            {
                if (_iInitialWidth == value)
                    return;

                // The initial sizes only raise the event here; the chart's bitmap size comes from
                // the control.
                _iInitialWidth = value;

                ReDraw();
            }
        }

        /// <summary>
        /// Gets or sets the control's height.
        /// </summary>
        /// <value>
        /// The initial height.
        /// </value>
        public int iInitialHeight
        {
            get
            {
                return _iInitialHeight;
            }
            set
            {
                if (_iInitialHeight == value)
                    return;

                _iInitialHeight = value;

                ReDraw();
            }
        }
    }
}
