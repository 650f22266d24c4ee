/*
 * Event data holding an item query type, an item id and an item name, all as plain settable
 * properties with no logic.
 */
using System;
using CalnoRix.Common;


namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class GetItemDescriptionEventArgs : EventArgs 
    {
        private ItemQueryType _ItemType;
        private string  _ItemId;
        private string _ItemName;


        public ItemQueryType ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }

        public string ItemId
        {
            get { return _ItemId; }
            set { _ItemId = value; }
        }

        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }
    }
}
