/*
 * Holds display state for one provider root: unique name, computer or path, user, domain, status,
 * an image index and an availability flag, all built from a ProviderDescriptor. Property setters
 * only store values. Listeners hear about Image or Status changes only when Update is called
 * afterwards with the matching RootInstanceProperty. The descriptor is kept so Clone can rebuild
 * an equivalent instance from it.
 */
using System.ComponentModel;
using System.Drawing;
using FolderTreeSync;
namespace Dashboards.Shared
{
    public class RootInstance : INotifyPropertyChanged
    {
        /// <summary>
        /// Parameterless construction leaves the descriptor null and sets Status to Ready instead
        /// of the empty status used for descriptor-built instances.
        /// </summary>
        public RootInstance()
        {
            Status = "Ready";
        }
        /// <summary>
        /// Computer starts as the descriptor's Name and is overwritten by BasePath for File
        /// providers; Domain and UserName are filled only for WindowsMachine providers and stay
        /// null otherwise.
        /// </summary>
        public RootInstance(ProviderDescriptor desc)
        {
            _mDescriptor = desc;
            Image = 1;
            UniqueName = desc.UniqueName;
            Computer = desc.Name;
            Status = "";
            if (desc.Type == ProviderType.WindowsMachine)
            {
                Domain = desc.UserAuthority;
                UserName = desc.UserName;
            }
            if (desc.Type == ProviderType.File)
            {
                Computer = desc.BasePath;
            }
        }
        /// <summary>
        /// Rebuilds from the other instance's descriptor, so later changes to Status, Image,
        /// IsUnavailable or any other property are not carried over. With a null descriptor, as
        /// after the parameterless constructor, reading its UniqueName throws.
        /// </summary>
        private RootInstance(RootInstance other) : this(other._mDescriptor) { }

        /// <summary>
        /// Static images shared by every instance, read once from the client resources.
        /// </summary>
        public static readonly Image Online = ClientResources.connected;
        public static readonly Image Offline = ClientResources.Disabled;
        public static readonly Image loading = ClientResources.Pending;
        public static readonly Image UserOnline = ClientResources.user_green;
        public static readonly Image UserOffline = ClientResources.user_red;

        public string UniqueName
        {
            get { return _uniqueName; }
            set { _uniqueName = value; }
        }

        public int Image
        {
            get { return _connected; }
            set { _connected = value; }
        }

        public string Computer
        {
            get { return _computer; }
            set { _computer = value; }
        }

        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public bool IsUnavailable
        {
            get { return _isUnavailable; }
            set { _isUnavailable = value; }
        }

        public ProviderDescriptor GetDescriptor()
        {
            return _mDescriptor;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #region Privates
        private string _uniqueName;

        private int _connected;

        private string _computer;

        private string _username;

        private string _domain;

        private string _status;

        private bool _isUnavailable;

        private ProviderDescriptor _mDescriptor;
        #endregion Privates

        private void OnPropertyChanged(PropertyChangedEventArgs arg)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, arg);
            }
        }

        /// <summary>
        /// Raises PropertyChanged for Image or Status only; any other value is ignored.
        /// </summary>
        public void Update(RootInstanceProperty property)
        {
            switch (property)
            {
                case RootInstanceProperty.Image:
                    OnPropertyChanged(new PropertyChangedEventArgs("Image"));
                    break;
                case RootInstanceProperty.Status:
                    OnPropertyChanged(new PropertyChangedEventArgs("Status"));
                    break;
                default:
                    break;
            }
        }

        public RootInstance Clone()
        {
            return new RootInstance(this);
        }
    }

}
