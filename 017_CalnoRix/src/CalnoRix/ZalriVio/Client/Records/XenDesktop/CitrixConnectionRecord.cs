/*
 * Models a Citrix connection record whose folder location and security both come from a parent
 * folder given at creation. It also publishes its folder paths in two forms: as a list and as one
 * comma-joined property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class CitrixConnectionRecord:paRecord
    {

        private readonly paFolderRecord citrixParentFolder;
        private readonly List<string> citrixFolderPaths;
        public CitrixConnectionRecord(CitrixConnectionRecordCreationParam creationParam) : base(creationParam)
        {
            citrixParentFolder = creationParam.ParentFolder;
            citrixFolderPaths = creationParam.FolderPaths;
            // This runs after both fields are set, because FolderPaths reads the field; paths
            // ["A", "B"] are stored as "A, B", and a null list makes string.Join throw.
            Properties["FolderPaths"].UpdateValue(string.Join(", ", FolderPaths));
        }

        public override string Identity
        {
            get { return "Citrix Connection: " + Convert.ToString(Properties["ID"].Value); }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.CitrixConnections; }
        }

        public paFolderRecord ParentFolder
        {
            get { return citrixParentFolder; }
        }

        public override string sFolderPath
        {
            // The path always follows the parent folder, which is why the setter rejects any
            // assignment instead of storing it.
            get { return ParentFolder.Path; }
            set { throw new InvalidOperationException("Folder path cannot be set directly for CitrixConnectionRecord"); }
        }

        public override ISecurableRecord SecurableRecord
        {
            // Security checks use the parent folder's settings rather than the connection's own.
            get { return ParentFolder; }
        }

        /// <summary>
        /// Gets the list of folder paths supporting the record.
        /// </summary>
        private List<string> FolderPaths
        {
            get { return citrixFolderPaths; }
        }

        public override IEnumerable<string> GetFolderPaths()
        {
            // Returns the same list object received at creation, not a copy.
            return FolderPaths;
        }
    }
}
