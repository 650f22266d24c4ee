/*
 * Record for a Horizon UAG whose identity is built from its Name property. Its parent folder is
 * fixed at construction from the creation params and is exposed publicly. That folder supplies
 * both the folder path and the securable record, and the path cannot be assigned.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.HorizonUag
{
    public partial class HorizonUagRecord : paRecord
    {
        public HorizonUagRecord(HorizonUagCreationParams creationParam) : base(creationParam)
        {
            _parentFolder = creationParam.ParentFolder;
        }

        public override string Identity
        {
            // Reads the Name property through the indexer, so that property has to exist.
            get { return "Horizon UAG: " + Convert.ToString(Properties["Name"].Value); }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.HorizonUag; }
        }

        public paFolderRecord ParentFolder
        {
            get { return _parentFolder; }
        }

        public override string sFolderPath
        {
            // The parent folder must be non-null, because its Path is read directly.
            get { return ParentFolder.Path; }
            // Assigning the path always throws InvalidOperationException, so code that sets
            // sFolderPath on records in general must leave this type out.
            set { throw new InvalidOperationException("Folder path cannot be set directly for HorizonUagRecord"); }
        }

        public override ISecurableRecord SecurableRecord
        {
            get { return _parentFolder; }
        }
    }
}
