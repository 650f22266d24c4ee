/*
 * Adds an index-based background image to a DotNetBar element style. The constructor points
 * customImageList at the shared list, and setting ImageIndex copies that list's image into
 * BackgroundImage.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace paConsole.UI.ElvaVelMonitor
{
    internal class ImageElementStyle : ElementStyle
    {
        private int _imageIndex;
        private ImageList _customImageList;

        #region CTor
        public ImageElementStyle()
        {
            customImageList = SharedImageList.Instance().sharedImageList;
        }
        #endregion

        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
            // The index must lie within the current list's range, and replacing customImageList
            // later leaves BackgroundImage unchanged until ImageIndex is set again.
            set
            {
                _imageIndex = value;
                BackgroundImage = customImageList.Images[ value ];
            }
        }

        public ImageList customImageList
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
