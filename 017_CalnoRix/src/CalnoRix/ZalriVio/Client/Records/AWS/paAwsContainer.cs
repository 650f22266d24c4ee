/*
 * A folder record for grouping AWS items that cannot be moved; it reports the AWSFolder entity
 * type and the AwsContainer folder type. paAwsConnection derives from it and overrides both, along
 * with the child listing.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.BaseClasses;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Shadowing;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Enforcers;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Shadowing;
using CalnoRix.ZalriVio.Shadowing.Messaging;
using CalnoRix.ZalriVio.UI.AppWindow;
using CalnoRix.ZalriVio.UI.Commands;
using CalnoRix.ZalriVio.UI.ItemControls;
using CalnoRix.Windsor;

namespace CalnoRix.ZalriVio.Client.Records.AWS
{
    public class paAwsContainer : paFolderRecord, IChildrenProvider
    {
        public paAwsContainer(FolderRecordCreationParams param) : base(param)
        {
            IsMovable = false;
        }

        public override eEntityType EntityType
        {
            get { return (eEntityType.AWSFolder); }
        }

        protected override eFolderType GetFolderType()
        {
            return (eFolderType.AwsContainer);
        }

        public override ICollection<paRecord> GetChildrens()
        {
            // Returns a new list built from Children, so callers can change the result without
            // touching the folder. Cast throws if any child is not a paRecord.
            return Children.Values.Cast<paRecord>().ToList();
        }
    }
}
