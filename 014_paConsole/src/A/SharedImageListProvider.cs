/*
 * Builds a single ImageList of small icons, loaded once from the application resources, for
 * image-list-based styles to share.
 */
using System.Windows.Forms;
using paConsole.UI.Properties;

namespace A;

internal class SharedImageListProvider
{
    private readonly ImageList imageList;

    private static SharedImageListProvider instance;

    public ImageList sharedImageList => imageList;

    private SharedImageListProvider()
    {
        imageList = new ImageList();
        // Insertion order fixes each icon's index, from folder16 at 0 to combo_arrow16 at 10, so
        // reordering these lines changes which icon every stored ImageIndex shows.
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

    public static SharedImageListProvider GetInstance()
    {
        // The instance is created and filled on the first call and returned unchanged afterwards.
        return instance ?? (instance = new SharedImageListProvider());
    }
}
