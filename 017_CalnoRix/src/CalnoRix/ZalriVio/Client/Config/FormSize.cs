/*
 * Holds the main window's saved layout: position, screen size, left panel width, window state and
 * ribbon style. Each value is written as an XML attribute when serialized. Default gives the
 * fallback layout used when loading fails or the user resets the layout, and ValidateFields clamps
 * a loaded layout to usable values.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace CalnoRix.ZalriVio.Client.Config
{
    public class FormSize
    {
        #region CTOR

        public FormSize()
        {
           
        }

        #endregion //CTOR

        private int _startPositionX;
        private int _startPositionY;
        private int _screenWidth;
        private int _screenHeight;
        private int _leftPanelWidth;
        private FormWindowState _formWindowState;
        private bool _isRibbonCompactStyle;

        [XmlAttribute("StartPositionX")]
        public int StartPositionX
        {
            get { return _startPositionX; }
            set { _startPositionX = value; }
        }

        [XmlAttribute("StartPositionY")]
        public int StartPositionY
        {
            get { return _startPositionY; }
            set { _startPositionY = value; }
        }

        [XmlAttribute("ScreenWidth")]
        public int ScreenWidth
        {
            get { return _screenWidth; }
            set { _screenWidth = value; }
        }

        [XmlAttribute("ScreenHeight")]
        public int ScreenHeight
        {
            get { return _screenHeight; }
            set { _screenHeight = value; }
        }

        [XmlAttribute("LeftPanelWidth")]
        public int LeftPanelWidth
        {
            get { return _leftPanelWidth; }
            set { _leftPanelWidth = value; }
        }

        [XmlAttribute("FormWindowState")]
        public FormWindowState FormWindowState
        {
            get { return _formWindowState; }
            set { _formWindowState = value; }
        }

        [XmlAttribute("IsRibbonCompactStyle")]
        public bool IsRibbonCompactStyle
        {
            get { return _isRibbonCompactStyle; }
            set { _isRibbonCompactStyle = value; }
        }

        #region static members
        /// <summary>
        /// will be used in case failing to deserlize our config file,
        /// or in case when user wants to reset assembly main form position
        /// </summary>
        public static FormSize Default
        {
            get
            {
                // ScreenWidth and ScreenHeight stay 0 here, so a later ValidateFields call would
                // reset any panel width above 0 back to 220.
                return new FormSize()
                {
                    FormWindowState = FormWindowState.Maximized,
                    StartPositionX = 0,
                    StartPositionY = 0,
                    LeftPanelWidth = 220,
                    IsRibbonCompactStyle = false
                };
            }
        }
        #endregion //static members

        /// <summary>
        /// Clamps values in order. The panel width rises to at least 25 and the position to at
        /// least the origin, and a minimized window becomes maximized. Only then is the panel width
        /// checked against half the screen width. For example, with a width of 1200 on a 1920
        /// screen, 1200 &gt; 960 so it becomes 220; a width of 10 first becomes 25.
        /// </summary>
        public void ValidateFields()
        {
            LeftPanelWidth = Math.Max(LeftPanelWidth, 25);
            StartPositionX = Math.Max(StartPositionX, 0);
            StartPositionY = Math.Max(StartPositionY, 0);

            if (FormWindowState == FormWindowState.Minimized)
            {
                FormWindowState = FormWindowState.Maximized;
            }

            // Integer division: on a 1921-wide screen half the width is 960, so a panel width of
            // 961 is reset.
            if (LeftPanelWidth > ScreenWidth / 2)
            {
                LeftPanelWidth = 220;
            }
        }
    }

}
