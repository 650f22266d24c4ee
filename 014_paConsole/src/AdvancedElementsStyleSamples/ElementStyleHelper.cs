/*
 * Gives element styles background images picked by number from one shared image list. A lazily
 * created single repository builds the list once, and each CustomImageElementStyle takes that list
 * when constructed. Setting ImageIndex then copies the image at that position into the style's
 * BackgroundImage.
 */
using DevComponents.DotNetBar;
using System.Windows.Forms;
using paConsole.UI.Properties;

namespace AdvancedElementsStyleSamples
{
    internal class ElementStyleImagesRepository
    {
        private readonly System.Windows.Forms.ImageList _sharedImageList;

    private ElementStyleImagesRepository()
        {
            _sharedImageList = new ImageList();  

            // The order of these adds fixes each image's index, so folder16 is index 0 and
            // combo_arrow16, the eleventh, is index 10.
            sharedImageList.Images.Add(Resources.folder16);
            sharedImageList.Images.Add(Resources.folder_blue_16);
            sharedImageList.Images.Add(Resources.Action_16);
            sharedImageList.Images.Add(Resources.Monitor_File_system_16);
            sharedImageList.Images.Add(Resources.Restart_Agent16);
            sharedImageList.Images.Add(Resources.hypervisor_folder16);
            sharedImageList.Images.Add(Resources.Monitor_services_16);
            sharedImageList.Images.Add(Resources.UninstallAgent_16);
            sharedImageList.Images.Add(Resources.Refresh_16);
            sharedImageList.Images.Add(Resources.Refresh_user_Policy_16);
            sharedImageList.Images.Add(Resources.combo_arrow16);
        }      

        public static ElementStyleImagesRepository GetInstance()
        {
            // Only the first call builds the repository, so every style shares one list.
            if (_instance == null)
                _instance = new ElementStyleImagesRepository();
            return _instance;
        }

        public ImageList sharedImageList
        {
            get { return _sharedImageList; }
        }
        private static ElementStyleImagesRepository _instance;
    }

    internal class CustomImageElementStyle : ElementStyle
    {
        public CustomImageElementStyle()
        {
            // Assigning customImageList later changes which list subsequent ImageIndex sets read
            // from.
            customImageList = ElementStyleImagesRepository.GetInstance().sharedImageList;
        }

        public int ImageIndex
        {
            // The index is stored and then used to look up the image.
            set { _index = value; BackgroundImage = customImageList.Images[value]; }
            get { return _index; }
        }

        public ImageList customImageList
        {
            get { return _customImageList; }
            set { _customImageList = value; }
        }

        private int _index;
        private ImageList _customImageList;
    }
}
