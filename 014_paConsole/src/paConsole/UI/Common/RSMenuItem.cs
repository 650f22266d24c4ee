/*
 * Menu element style whose background image is chosen by index from the single image list that
 * SharedMenuImages shares and that the constructor attaches.
 */
using DevComponents.DotNetBar;

namespace paConsole.UI.Common
{
    class RSMenuItem : ElementStyle
    {
        private int _imageIndex ;
        private System.Windows.Forms.ImageList _customImageList;

        public RSMenuItem()
        {
            customImageList = SharedMenuImages.Instance().sharedImageList;
        }

        public int imageIndex
        {
            get
            {
                return _imageIndex;
            }
            set
            {
                // The image is looked up immediately, so with the shared list any index outside 0
                // to 10 throws. Replacing customImageList later does not refresh the image already
                // set.
                _imageIndex = value;
                this.BackgroundImage = customImageList.Images[value];

            }
        }

        public System.Windows.Forms.ImageList customImageList
        {
            get
            {
                return _customImageList; 
            }
            set
            {
                _customImageList = value;   
            }
        }

    }
}
