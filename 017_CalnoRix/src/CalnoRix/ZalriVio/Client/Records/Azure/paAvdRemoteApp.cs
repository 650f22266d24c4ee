/*
 * Represents a remote app record that is identified as its name within its application group, and
 * exposes the GUID of that group.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public class paAvdRemoteApp : paAzureBaseRecord
    {
        public paAvdRemoteApp(AvdRemoteAppCreationParams param)
            : base(param)
        {
        }

        public override string Identity
        {
            // Both parts come from GetStringValue, so a name "Calc" in group "Group1" gives "Calc
            // in Group1".
            get { return Properties["Name"].GetStringValue() + " in " + Properties["AvdApplicationGroup"].GetStringValue(); }
        }
        public override eEntityType EntityType
        {
            get { return eEntityType.AvdRemoteApp; }
        }

        public string AvdApplicationGroupGuid => Properties["AvdApplicationGroupGuid"]?.Value?.ToString();
    }
}
