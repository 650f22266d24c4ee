namespace ZalriVio.Controls.Tree
{
    using System.Drawing;

    using NodeControls;

    /// <summary>
    /// Contains the parameters to draw a node
    /// </summary>
    public partial struct DrawContext
    {

        /// <summary>
        /// The Graphics used to draw
        /// </summary>
        public Graphics Graphics
        {
            // As a struct, a default DrawContext has a null Graphics and Font, empty Bounds, and
            // Enabled and DrawFocus false; a copy passed by value does not carry changes back to
            // the caller.
            get { return G; }
            set { G = value; }
        }

        /// <summary>
        /// The bounds to draw in
        /// </summary>
        public Rectangle Bounds
        {
            // Rectangle is a value type, so changing the returned bounds has no effect until it is
            // assigned back through the setter.
            get { return N; }
            set { N = value; }
        }

        /// <summary>
        /// The font to be used
        /// </summary>
        public Font Font
        {
            get { return S; }
            set { S = value; }
        }

        /// <summary>
        /// Whether the node is being drawn with selection highlight
        /// </summary>
        public DrawSelectionMode DrawSelection
        {
            get { return _drawSelection; }
            set { _drawSelection = value; }
        }

        /// <summary>
        /// Whether focuse rectangle should be drawn around the target
        /// </summary>
        public bool DrawFocus
        {
            get { return Z; }
            set { Z = value; }
        }

        /// <summary>
        /// Gets or sets the editor to be drawn
        /// </summary>
        public NodeControl CurrentEditorOwner
        {
            get { return P; }
            set { P = value; }
        }

        /// <summary>
        /// Whether current control and node are enabled.
        /// </summary>
        public bool Enabled
        {
            get { return L; }
            set { L = value; }
        }
    }
}
