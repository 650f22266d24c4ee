/*
 * A record for a network-interface entry that takes both its folder location and its security from
 * the folder record in its creation parameters. Its identity text is a fixed prefix followed by
 * the IpV4Address property, and its path cannot be assigned directly.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.HorizonUag
{
    public class HorizonUagNicRecord : paRecord
    {
        readonly paFolderRecord m_ParentFolder;

        public HorizonUagNicRecord(
            HorizonUagNicCreationParams creationParam)
            :
            base(creationParam)
        {
            // The parent folder is fixed once here, and both sFolderPath and SecurableRecord read
            // it.
            m_ParentFolder = creationParam.ParentFolder;
        }


        /// <summary>
        /// Convert.ToString turns a null property value into an empty string, so the identity then
        /// holds only the prefix.
        /// </summary>
        public override string Identity { get { return "Horizon UAG NIC: " + Convert.ToString(Properties["IpV4Address"].Value);} }
        public override eEntityType EntityType { get { return eEntityType.UagNic; } }

        private paFolderRecord ParentFolder
        {
            get { return m_ParentFolder; }
        }

        public override string sFolderPath
        {
            get { return ParentFolder.Path; }
            set { throw new InvalidOperationException("Folder path cannot be set directly for HorizonUagNicRecord"); }
        }

        public override ISecurableRecord  SecurableRecord
	    {
		    get {return ParentFolder;}
	    }  

        
    }
}
