/*
 * Holds a pool's UUID, name, description and master as plain settable strings, with no validation
 * or derived values. Each property only reads or writes its own backing field, and all four start
 * as null.
 */
using log4net;
using System.Security.Cryptography;

namespace XenServerAccessor
{
    public class XenServerPoolInfo
    {
        private string __UUID;
        private string __Name;
        private string __Description;

        private string __Master;

        public XenServerPoolInfo()
        {

        }

        public string UUID
        {
            get { return __UUID; }
            set { __UUID = value; }
        }

        public string Name
        {
            get { return __Name; }
            set { __Name = value; }
        }

        public string Description
        {
            get { return __Description; }
            set { __Description = value; }
        }

        public string Master
        {
            get { return __Master; }
            set { __Master = value; }
        }

    
    }
}
