/*
 * Background styling that takes its image by index from an ImageList, which starts as the
 * sharedImageList field of the object EBG.N() returns and can be replaced through customImageList.
 */
using System.Windows.Forms;

namespace A
{
    internal class ImageElementStyle : global::DevComponents.DotNetBar.ElementStyle
    {
        private int imageIndex;

        private global::System.Windows.Forms.ImageList imageList;

        public ImageElementStyle()
        {
            customImageList = EBG.N().sharedImageList;
        }

        public int ImageIndex
        {
            set
            {
                imageIndex = value;
                // The image is copied into BackgroundImage only when the index is set, so
                // replacing customImageList later leaves the current background unchanged until
                // ImageIndex is assigned again.
                base.BackgroundImage = customImageList.Images[value];
            }
            get
            {
                return imageIndex;
            }
        }

        public global::System.Windows.Forms.ImageList customImageList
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
