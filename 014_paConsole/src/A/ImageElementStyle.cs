/*
 * Lets a DotNetBar ElementStyle take its background image by index from the shared image list,
 * which the constructor assigns.
 */
using DevComponents.DotNetBar;

namespace A
{
    internal class ImageElementStyle : ElementStyle
    {
        int imageIndex;
        System.Windows.Forms.ImageList imageList;
        #region Constructors

        public ImageElementStyle()
        {
            customImageList = SharedImages.GetInstance().sharedImageList;
        }
        #endregion

        /// <summary>
        /// The index must be valid in customImageList, or the image lookup throws.
        /// </summary>
        public int ImageIndex { set { imageIndex = value; base.BackgroundImage = customImageList.Images[value]; } get { return imageIndex; } }
        public System.Windows.Forms.ImageList customImageList { get { return imageList; } set { imageList = value; } }
    }
}
