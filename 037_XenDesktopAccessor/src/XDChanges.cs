/*
 * Records one change to a repository table: which table, what kind of change, and the keyed item
 * it concerns. Lists of these records are carried to event handlers by
 * XDRepositoryRefreshEventArgs.
 */
using CommonLibrary.CommonClass;

namespace XenDesktopAccessor
{
    public class XDChanges
    {
        private XDRepositoryTables _tableEnum;
        private XDChangesType _type;
        private IKeyedDef _data;

        /// <summary>
        /// The properties add no checks, so a null data item is stored as given.
        /// </summary>
        public XDChanges(XDRepositoryTables tableEnum, XDChangesType type, IKeyedDef data)
        {
            TableEnum = tableEnum;
            Type = type;
            Data = data;
        }

        public XDRepositoryTables TableEnum
        {
            get { return _tableEnum; }
            set { _tableEnum = value; }
        }

        public XDChangesType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public IKeyedDef Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
