/*
 * Plain holder for one row of a dynamic group-by view. It keeps name, state and group strings plus
 * the object the row came from, which OriginalItem keeps untyped, so callers must cast it back.
 */
using DevComponents.Tree;

namespace paConsole.UI.Common
{
    class RatioedDynamicGroupByItem
    {
        private string _name;
        private string _state;
        private string _group;

        private object _originalItem;

        public RatioedDynamicGroupByItem()
        {

        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }


        public object OriginalItem
        {
            get { return _originalItem; }
            set { _originalItem = value; }
        }
    }
}
