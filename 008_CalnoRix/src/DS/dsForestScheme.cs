/*
 * Gives access to a forest's schema by forest name. The attribute and class collections are
 * created on first use and cached for later reads, and both are built from the name passed to the
 * internal constructor.
 */
namespace CalnoRix.DS
{
    public class dsForestScheme
    {
        private string _sForestName;
        private dsClassCollection _oClassCollection;
        private dsAttributeCollection _oAttributeCollection;

        internal dsForestScheme (string sForestName)
        {
            _sForestName = sForestName;
        }

        /// <summary>
        /// Created once per instance; later reads return the same collection object.
        /// </summary>
        public dsAttributeCollection Attributes
        {
            get
            {
                if (_oAttributeCollection == null)
                {
                    _oAttributeCollection = new dsAttributeCollection(_sForestName);
                }
                return _oAttributeCollection;
            }
        }

        public dsClassCollection Classes
        {
            get
            {
                if (_oClassCollection == null)
                {
                    _oClassCollection = new dsClassCollection (_sForestName);
                }
                return _oClassCollection;
            }
        }

        public string sForestName
        {
            get
            {
                return _sForestName;
            }
        }
    }
}
