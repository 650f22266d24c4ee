using System.ComponentModel;
using System.Windows.Forms;

namespace paConsole.UI.Common
{
    /// <summary>
    /// CheckedListBox that pads each item above and below by VerticalOffset pixels.
    /// </summary>
    public class ChbList : CheckedListBox
    {
        #region ---  Class Constructors -----------------------------------------
        public ChbList()
        {
            // This call is required by the designer.
            InitializeComponent();

            // set default offset, usually 1 pixel
            VerticalOffset = 1;
        }

        /// <summary>
        /// Registers with the designer's container so the control is disposed along with the form's
        /// components.
        /// </summary>
        public ChbList(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();

            // set default offset, usually 1 pixel
            VerticalOffset = 1;
        }
        #endregion


        #region ---  Variables & Properties  ------------------------------------
        /// <summary>
        /// Stays 0 until a constructor sets it to 1.
        /// </summary>
        private int _itemVertOffset;

        /// <summary>
        /// Takes 2x this value and adds it to ItemHeight. 
        /// This makes for extra space for items both above and below.
        /// </summary>
        public int VerticalOffset
        {
            get { return _itemVertOffset; }
            set { _itemVertOffset = value; }
        }

        /// <summary>
        /// Returns total height of item - font height and vertical spacing
        /// </summary>
        public override int ItemHeight
        {
            // Reports the padded height, e.g. a base height of 16 with offset 1 gives 18; the
            // setter stores the unpadded value, so reading back after setting 16 returns 18, not
            // 16.
            get { return base.ItemHeight + (VerticalOffset * 2); }
            set { base.ItemHeight = value; }
        }
        #endregion




        #region ---  Code  ------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Null only if Dispose runs before InitializeComponent has created the container.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
