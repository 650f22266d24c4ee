/*
 * Sets an element style's background image by index from an image list, which the constructor
 * takes from a shared list. Setting K records the index and loads the matching image at once.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace A
{ 
    class FAX : ElementStyle
    {
        int imageIndex;
        ImageList imageList;

        public FAX()
        {
            customImageList = WAX.K().sharedImageList;

        }

        public int K
        {
            set
            {
                imageIndex = value;
                // Needs customImageList to be non-null and the index in range, otherwise this
                // lookup throws before BackgroundImage changes.
                BackgroundImage = customImageList.Images[value];
            }
            get
            {
                return imageIndex;
            }

        }

        public ImageList customImageList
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
    }
}
