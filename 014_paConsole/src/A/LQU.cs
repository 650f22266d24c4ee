/*
 * Element style whose background image is picked by index from an image list, which the
 * constructor takes from GQU.O().sharedImageList.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace A
{
    internal class LQU : ElementStyle
    {
        private int imageIndex;

        private ImageList imageList;

        public LQU()
        {
            customImageList = GQU.O().sharedImageList;
        }

        public int O
        {
            set
            {
                imageIndex = value;
                // The index is stored before lookup, so an out-of-range value or a null list
                // throws but still changes O.
                base.BackgroundImage = customImageList.Images[value];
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
                // Swapping the list leaves BackgroundImage unchanged until O is set again.
                imageList = value;
            }
        }
    }
}
