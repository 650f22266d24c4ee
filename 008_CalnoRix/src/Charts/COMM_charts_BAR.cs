using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Charts
{   public class sxChartBar : sxChartBase
    {   /// <summary>
        /// Initializes a new instance of the <see cref="sxChartBar"/> class.
        /// </summary>
        /// <param name="oDesign">The design of the chart. Signature should be INHERITED.</param>
        /// <param name="iMaxValue">The maximum value of the chart.</param>
        public sxChartBar(sxChartBarDesign oDesign, float iMaxValue)
            : base(oDesign, iMaxValue)
        {
            // Keeps the design that was given, so the direction cast in eDirection always sees a
            // bar design.
            _oDesign = oDesign;
        }

        #region ABSTRACT IMPLENTATIONS

        /// <summary>
        /// Determines whether the drawing initiative is in the margin. 
        /// </summary>
        /// <param name="x">The x coordinate of pixel to chec.</param>
        /// <param name="y">The y coordinate of pixel to check.</param>
        /// <returns>
        /// True if the coordinates are inside the margin otherwise false.
        /// </returns>
        protected override bool IsInMargin(int x, int y)
        {
            // Vertical bars have margins left, right and top, with the bottom open; horizontal
            // bars have margins top, bottom and right, with the left open, so the bar grows from
            // the open side.
            switch (eDirection)
            {
                case sxChartBarDesign.e_ChartDirection.VERTICAL:
                    if (x < _oDesign.iMarginSize || x > (_iWidth - _oDesign.iMarginSize) || y < (_oDesign.iMarginSize))
                        return true;
                    return false;
                case sxChartBarDesign.e_ChartDirection.HORIZONTAL:
                    if (y < _oDesign.iMarginSize || y > (_iHeight - _oDesign.iMarginSize) || x > (_iWidth - _oDesign.iMarginSize))
                        return true;
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Main drawing method that determines which color a pixel should have given the coordinates and chart design
        /// </summary>
        protected override void Draw()
        {   lock (this)
            {   int i, j;

                // Rows run bottom up, with every pixel set explicitly to either the background or
                // the gradient.
                for (i = _iHeight - 1; i >= 0; i--)
                {   for (j = 0; j < _iWidth; j++)
                    {   
                        // A failure on one pixel is swallowed so the rest of the bitmap still
                        // draws.
                        try
                        {   if (IsInMargin(j, i))
                            {   _oBM.SetPixel(j, i, _oDesign.oBKGColor);
                                continue;
                            }

                            switch (eDirection)
                            {   case sxChartBarDesign.e_ChartDirection.VERTICAL:
                                    if (IsOutsideBar(i))
                                        _oBM.SetPixel(j, i, _oDesign.oBKGColor);
                                    else
                                        _oBM.SetPixel(j, i, GetFGColor(i, eDirection));
                                    break;

                                case sxChartBarDesign.e_ChartDirection.HORIZONTAL:
                                    // Horizontal bars fill by column; vertical bars fill by row.
                                    if (IsOutsideBar(j))
                                        _oBM.SetPixel(j, i, _oDesign.oBKGColor);
                                    else
                                        _oBM.SetPixel(j, i, GetFGColor(j, eDirection));

                                    break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // The value label is drawn over the finished bars.
                SetImage();
            }
        }

        /// <summary>
        /// Sets the display design for this instance as independent. I.e. some required design setting is changed.
        /// </summary>
        protected override void SetIndependentDesign()
        {   var bckup = new sxChartBarDesign(eDirection);
            // Copies every shared setting into a fresh design so later edits do not reach other
            // charts that share the old one; event handlers are not carried over.
            bckup.bAutoMaximum = _oDesign.bAutoMaximum;
            bckup.bReverseGradient = _oDesign.bReverseGradient;
            bckup.bShowCurValue = _oDesign.bShowCurValue;
            bckup.eTextAllignHorizontal = _oDesign.eTextAllignHorizontal;
            bckup.eTextAllignVertical = _oDesign.eTextAllignVertical;
            bckup.iDecimalDigits = _oDesign.iDecimalDigits;
            bckup.iMarginSize = _oDesign.iMarginSize;
            bckup.oBKGColor = _oDesign.oBKGColor;
            bckup.oFGGradientEnd = _oDesign.oFGGradientEnd;
            bckup.oFGGradientStart = _oDesign.oFGGradientStart;
            bckup.oTextBrashColor = _oDesign.oTextBrashColor;
            bckup.oTextFont = _oDesign.oTextFont;
            bckup.sValueDisplaySuffix = _oDesign.sValueDisplaySuffix;
           
            _oDesign = bckup;
        }

        /// <summary>
        /// Gets the actual width where drawing occurs.
        /// </summary>
        /// <value>
        /// The size of the actual drawing.
        /// </value>
        protected override Size ActualDrawingSpace
        {
            // The full margin counts twice only on the axis that is margined on both sides.
            get
            {   Size oSize = new Size();
                switch (eDirection)
                {   case sxChartBarDesign.e_ChartDirection.VERTICAL:
                        oSize.Width = _iWidth - (_oDesign.iMarginSize * 2);
                        oSize.Height = _iHeight - _oDesign.iMarginSize;
                        break;
                    case sxChartBarDesign.e_ChartDirection.HORIZONTAL:
                        oSize.Width = _iWidth - _oDesign.iMarginSize;
                        oSize.Height = _iHeight - (_oDesign.iMarginSize * 2);
                        break;
                }
                return oSize;
            }
        }
        #endregion

        /// <summary>
        /// Determines whether [is outside bar] [the specified i line].
        /// </summary>
        /// <param name="iLine">The i line.</param>
        /// <returns></returns>
        private bool IsOutsideBar(int iLine)
        {
            // Flips the row index so row 0 counts from the bottom.
            if (eDirection == sxChartBarDesign.e_ChartDirection.VERTICAL)
                iLine = _iHeight - iLine; //Makes sure draws starts from bottom

            // Fill ratio: with current 25 and max 100, lines past 25% of the length lie outside
            // the bar. A max of 0 gives infinity or NaN.
            float marker = _fCurValue / _fMaxValue;
            int length = eDirection == sxChartBarDesign.e_ChartDirection.VERTICAL ? this._iHeight : this._iWidth;

            // The +1 makes the last pixel count: on a length of 100, line 24 is inside and line 25
            // is outside at 25%.
            return (Convert.ToSingle(iLine + 1) / Convert.ToSingle(length)) > marker;
        }

        private sxChartBarDesign.e_ChartDirection eDirection
        {   get { return ((sxChartBarDesign)_oDesign).eDirection; }
        }
    }
}
