/*
 * An ElementStyle whose background image is picked by index from one image list that all instances
 * share, set in the constructor.
 */
using A;
using DevComponents.DotNetBar;

namespace A
{
    internal class ImageElementStyle : DevComponents.DotNetBar.ElementStyle
    {
        public ImageElementStyle()
        {
            // Binds every instance to the one shared list from SharedImages.GetInstance(), so indexes
            // mean the same image everywhere.
            customImageList = SharedImages.GetInstance().sharedImageList;
        }

        #region Public Members
        public int ImageIndex
        {
            set
            {
                // Stored before the lookup, so an index outside the list still changes what the
                // getter returns even though the next line throws.
                imageIndex = value;
                base.BackgroundImage = customImageList.Images[value];
            }
            get
            {
                return imageIndex;
            }
        }
        #endregion

        #region Private Members
        private System.Windows.Forms.ImageList imageList;
        private int imageIndex;

        /// <summary>
        /// Replacing the list does not refresh BackgroundImage; only a later ImageIndex set reads
        /// from the new list.
        /// </summary>
        public System.Windows.Forms.ImageList customImageList
        {
            get
            {
                return imageList;
            }

            set
            {
                imageList = value;
            }
        }
        #endregion
    }
}
