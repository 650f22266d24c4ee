/*
 * Callback contract through which a registry key tree request reports results and completion.
 */
using CalnoRix.RegMasterShared;
namespace CalnoRix.RegMasterEngine
{
    public interface IRegistryTreeRequestCallback
    {
        void OnSubTreeRetrived(GetSubKeysResults results);
        void OnKeyTreeRetrived();
    }
}
