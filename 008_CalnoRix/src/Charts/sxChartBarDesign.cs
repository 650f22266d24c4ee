namespace CalnoRix.Charts
{
    /// <summary>
    /// Design for the sxChartBar control
    /// </summary>
    public class sxChartBarDesign : sxChartBaseDesign
    {
        ///  <summary>
        ///  Enumeration for the chart bar design
        ///  </summary>
        public enum e_ChartDirection
        {
            VERTICAL,
            HORIZONTAL
        }
        private e_ChartDirection _eDirection;

        ///  <summary>
        ///  Gets the default design of the bar.<br/>
        ///  100px Width x 22px Height. Horisontal.
        ///  </summary>
        public static sxChartBarDesign GetDefaultDesign
        {
            // A new instance on every read, so callers never share or change a common default.
            get
            {
                return new sxChartBarDesign();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="sxChartBarDesign"/> class.
        /// </summary>
        public sxChartBarDesign()
            : base()
        {
            // Horizontal is the parameterless default.
            _eDirection = e_ChartDirection.HORIZONTAL;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="sxChartBarDesign"/> class with given properties
        /// </summary>
        /// <param name="eDirection">The e_ design direction.</param>
        public sxChartBarDesign(e_ChartDirection eDirection)
            : base()
        {
            _eDirection = eDirection;
        }

        ///  <summary>
        ///  Gets or sets the design direction.
        ///  </summary>
        ///  <value>
        ///  The design direction.
        ///  </value>
        public e_ChartDirection eDirection
        {
            get
            {
                return _eDirection;
            }
            set
            {
                if (_eDirection == value)
                    return;

                _eDirection = value;

                // A new direction flips the chart's margins and fill axis on the next draw.
                ReDraw();
            }
        }
    }
}
