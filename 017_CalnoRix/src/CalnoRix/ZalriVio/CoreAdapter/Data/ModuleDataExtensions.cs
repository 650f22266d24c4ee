using System.Linq;
using ZalriVio.Configuration.Contracts;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    /// <summary>
    /// Turns the configuration service's module data into the components' local data and back.
    /// </summary>
    public static class ModuleDataExtensions
    {
        public static LocalModuleData ToLocalData(this ModuleUpdateResponseData data)
        {
            return new LocalModuleData
            {
                ModuleName = data.ModuleName,
                Objects = data.UpdatedObjects?.Select(o => new LocalObjectData { ObjectJson = o.ObjectJson, IsDeleted = o.IsDeleted }).ToList(),
                Version = data.ServerVersion
            };
        }

        public static ObjectData ToObjectData(this LocalObjectData data)
        {
            return new ObjectData { ObjectJson = data.ObjectJson, IsDeleted = data.IsDeleted };
        }

        public static ObjectData ToObjectData(this CacheObjectData data)
        {
            return new ObjectData { ObjectJson = data.ObjectJson, IsDeleted = false };
        }
    }
}
