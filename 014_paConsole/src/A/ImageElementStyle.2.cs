/*
 * An ElementStyle whose background image is chosen by index from an ImageList, which starts as the
 * shared list returned by QPN.J().
 */
using DevComponents.DotNetBar;

namespace A {
	internal class ImageElementStyle : ElementStyle
	{
		public ImageElementStyle()
		{
			customImageList = QPN.J().sharedImageList;
		}

		public int ImageIndex
		{
            set
            {
				imageIndex = value;
				// The image is copied at assignment, so replacing customImageList afterwards
				// leaves BackgroundImage unchanged until the index is set again.
				BackgroundImage = customImageList.Images[value];
            }

            get => imageIndex;
        }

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

		private int imageIndex;

		private System.Windows.Forms.ImageList imageList;
	}
}
