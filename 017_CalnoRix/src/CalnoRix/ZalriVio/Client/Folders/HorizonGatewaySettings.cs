/*
 * Describes one gateway entry as a set of configuration-marked values: id, name, address, an
 * optional port and an enabled flag. As a keyed item it is identified by its Id.
 * SynchronizeChanges overwrites all five values from another instance, so an existing entry can be
 * updated in place.
 */
using CalnoRix.Configuration;


namespace CalnoRix.ZalriVio.Client.Folders
{
    public class HorizonGatewaySettings : CalnoRix.Configuration.IKeyedItem
    {
        private string _id;

        private string _name;

        private string _address;

        /// <summary>
        /// Nullable, so an absent port stays distinct from port zero.
        /// </summary>
        private int? _port;

        private bool _enabled;

        public HorizonGatewaySettings()
        {
        }

        [ConfigAttribute]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ConfigAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ConfigAttribute]
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        [ConfigAttribute]
        public int? Port
        {
            get { return _port; }
            set { _port = value; }
        }

        [ConfigAttribute]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Copies every value, including Id, so after the call this entry's key equals the copy's
        /// key; a null copy throws NullReferenceException.
        /// </summary>
        public void SynchronizeChanges(HorizonGatewaySettings copy)
        {
            Id = copy.Id;
            Name = copy.Name;
            Address = copy.Address;
            Port = copy.Port;
            Enabled = copy.Enabled;
        }

        /// <summary>
        /// The key is the Id exactly as stored, so a null Id gives a null key and entries with the
        /// same Id share a key.
        /// </summary>
        public string GetKey()
        {
            return Id;
        }
    }
}
