/*
 * A record for a gateway node whose identity is a fixed prefix followed by its Name property. Its
 * folder path and its security object both come from the parent folder given at construction.
 * Assigning sFolderPath always throws, so the path can change only through that folder.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.HorizonUag
{
    /// <summary>
    /// Horizon UAG base node.
    /// </summary>
    public class HorizonUagRecord : paRecord
    {
        readonly paFolderRecord m_ParentFolder;

        public HorizonUagRecord(
            HorizonUagCreationParams creationParam)
            :
            base(creationParam)
        {
            m_ParentFolder = creationParam.ParentFolder;
        }


        public override string Identity { get { return "Horizon UAG: " + Convert.ToString(Properties["Name"].Value); } }
         
        public override eEntityType EntityType { get { return eEntityType.Uag; } }

        /// <summary>
        /// Unlike the interface record's private accessor, this parent folder is exposed publicly.
        /// </summary>
        public paFolderRecord ParentFolder
        {
            get { return m_ParentFolder; }
        }
  

        public override string sFolderPath
        {
            get { return ParentFolder.Path; }
            set { throw new InvalidOperationException("Folder path cannot be set directly for HorizonUagRecord"); }
        }

        public override ISecurableRecord  SecurableRecord
	    {
		    // Security checks on this record are made against its parent folder record.
		    get { return ParentFolder; }
	    }  

    }
}
