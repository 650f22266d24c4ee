/*
 * Gives a DotNetBar element style whose background image is picked by position from the
 * process-wide shared image list, which the constructor attaches before any index is set.
 */
using System.Windows.Forms;

using DevComponents.DotNetBar;

namespace A;

internal class ImageListElementStyle : ElementStyle
{
    private int imageIndex;

    private ImageList imageList;

    public ImageList customImageList
    {
        get { return imageList; }
        set { imageList = value; }
    }

    public int ImageIndex
    {
        set
        {
            imageIndex = value;
            // The index is stored first, then the image at that position becomes the background;
            // an index outside the list makes the Images indexer throw.
            base.BackgroundImage = customImageList.Images[value];
        }
        get
        {
            return imageIndex;
        }
    }

    public ImageListElementStyle()
    {
        customImageList = SharedImageListProvider.GetInstance().sharedImageList;
    }
}
