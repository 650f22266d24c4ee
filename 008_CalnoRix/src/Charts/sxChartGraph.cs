/*
 * Draws a scrolling column chart into a bitmap, with one pixel column per stored value. Each value
 * assigned to fCurValue may raise the maximum, is appended to the history, the history is trimmed
 * to the chart width, and then every pixel is redrawn. Each column is filled from the bottom in
 * proportion to its value over _fMaxValue; margin pixels and pixels above that level get the
 * background colour.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.Charts
{
    public class sxChartGraph : sxChartBase
    {
        /// <summary>
        /// Value history, oldest at index 0; index x is drawn in pixel column x.
        /// </summary>
        List<float> _aHistoryList = new System.Collections.Generic.List<float>();
        
        public sxChartGraph() : base() { } 

        public sxChartGraph(sxChartBaseDesign oDesign, float fMaxValue) : base(oDesign, fMaxValue) { }

        protected override System.Drawing.Size ActualDrawingSpace
        {
            get { 
                // Margins are taken from the left, right and bottom only, e.g. a 100x50 chart with
                // margin 5 gives 90x45.
                return new System.Drawing.Size() { Width = this._iWidth - this._oDesign.iMarginSize * 2,
                                                   Height = this._iHeight - this._oDesign.iMarginSize }; 
            }
        }

        /// <summary>
        /// Copies each design field into a new instance, so this chart stops sharing the design
        /// object it was given.
        /// </summary>
        protected override void SetIndependentDesign()
        {
            sxChartBaseDesign oDesign = new sxChartBaseDesign();
            oDesign.iMarginSize = _oDesign.iMarginSize;
            oDesign.oBKGColor = _oDesign.oBKGColor;
            oDesign.oFGGradientEnd = _oDesign.oFGGradientEnd;
            oDesign.oFGGradientStart = _oDesign.oFGGradientStart;
            oDesign.bAutoMaximum = _oDesign.bAutoMaximum;
            oDesign.iInitialWidth = _oDesign.iInitialWidth;
            oDesign.iInitialHeight = _oDesign.iInitialHeight;
            oDesign.bReverseGradient = _oDesign.bReverseGradient;
            oDesign.bShowCurValue = _oDesign.bShowCurValue;
            oDesign.eTextAllignHorizontal = _oDesign.eTextAllignHorizontal;
            oDesign.eTextAllignVertical = _oDesign.eTextAllignVertical;
            oDesign.iDecimalDigits = _oDesign.iDecimalDigits;
            oDesign.oTextBrashColor = _oDesign.oTextBrashColor;
            oDesign.oTextFont = _oDesign.oTextFont;
            oDesign.sValueDisplaySuffix = _oDesign.sValueDisplaySuffix;


            this._oDesign = oDesign;
        }
        protected override bool IsInMargin(int x, int y)
        {
            // No top margin is tested, matching ActualDrawingSpace.
            if (x < this._oDesign.iMarginSize || x > _iWidth - this._oDesign.iMarginSize || y > _iHeight - this._oDesign.iMarginSize)
                return true;
            return false;
        }

        public override float fCurValue
        {
            get
            {
                return base.fCurValue;
            }
            set
            {
                // With bAutoMaximum the maximum only grows, never shrinks.
                if (value > _fMaxValue && _oDesign.bAutoMaximum)
                    _fMaxValue = value;

                _fCurValue = value;
                this._aHistoryList.Add(value);
                this.CleanHistoryList();
                this.Draw();
            }
        }
        void CleanHistoryList()
        {
            // Drops the oldest entries until the count equals the width, e.g. width 100 and count
            // 103 removes 3.
            if (this._aHistoryList.Count > this._iWidth)
            {
                int iRemoveCount = this._aHistoryList.Count - this._iWidth;
                for (int i = 0; i < iRemoveCount; i++)
                    this._aHistoryList.RemoveAt(0);
            }
        }
        private bool IsOutsideHeight(int y, float value)
        {
            // Turns the row index into a distance from the bottom edge.
            y = this._iHeight - y; 
            
            float fFillPercentage = value / _fMaxValue;
            float fTop = (float)(y + 1) / (float)this._iHeight;

            // With height 100, max 10 and value 5 the fill is 0.5; row 60 becomes 40, 41/100 =
            // 0.41 is not above 0.5, so it is filled.
            return fTop > fFillPercentage;

        }
        protected override void Draw()
        {
            // Pixels are written under a lock on the chart; SetImage runs after the lock is
            // released.
            lock (this)
            {
                for (int y = this._iHeight-1; y >= 0; y--)
                {
                    for (int x = 0; x < this._iWidth; x++)
                    {
                        try
                        {
                            if (IsInMargin(x, y))
                                this._oBM.SetPixel(x, y, this._oDesign.oBKGColor);
                            else
                            {
                                // Columns with no history yet count as 0, so they draw as
                                // background.
                                float fCurHistoryValue = this._aHistoryList.Count > x ? _aHistoryList[x] : 0;
                                if (IsOutsideHeight(y, fCurHistoryValue ))
                                    this._oBM.SetPixel(x, y, this._oDesign.oBKGColor);
                                else
                                    this._oBM.SetPixel(x, y, GetFGColor(y, sxChartBarDesign.e_ChartDirection.VERTICAL));
                            }
                        }
                        catch(Exception) { }
                    }
                }

            }
            SetImage();
        }
    }
}
