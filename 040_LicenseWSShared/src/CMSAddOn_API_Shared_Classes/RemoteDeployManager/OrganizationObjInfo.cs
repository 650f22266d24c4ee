using System.Runtime.Serialization;

namespace License.WS.Shared.CMSAddOn_API_Shared_Classes.RemoteDeployManager
{
    /// <summary>
    /// An organization's object as the licence service stores it; sent to update it and returned
    /// as stored.
    /// </summary>
    [DataContract]
    public class OrganizationObjInfo
    {
    }
}
