using System.Drawing;

namespace paConsole.UI
{
    /// <summary>
    /// Helper class to store the state of the context menu
    /// </summary>
    public class CellMenuState
    {
        private bool _previousState;
        private Color _triangleColor;

        public CellMenuState(bool state, Color color)
        {
            PreviousState = state;
            TriangleColor = color;
        }
        /// <summary>
        /// Hold the previous state of the Context menu cell icon
        /// </summary>
        public bool PreviousState
        {
            get { return _previousState; }
            set { _previousState = value; }
        }

        /// <summary>
        /// Hold the color value of the context menu cell icon
        /// </summary>
        public Color TriangleColor
        {
            get { return _triangleColor; }
            set { _triangleColor = value; }
        }

        /// <summary>
        /// Check wether the state changed so we can repaint the cell.
        /// </summary>
        /// <param name="state">New state</param>
        /// <param name="color">New color</param>
        internal void UpdateState(bool state, Color color)
        {
            //the user moved the mouse, so the old state changed and a repaint is required.
            if (state && state != PreviousState)
            {
                TriangleColor = color;
            }
            PreviousState = state;
        }
    }

}
