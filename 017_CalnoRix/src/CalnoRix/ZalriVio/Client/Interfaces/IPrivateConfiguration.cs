/*
 * Exposes the PrivateConfigMngr and a method to save the private configuration.
 */
using CalnoRix.ZalriVio.Client.Instructions;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IPrivateConfiguration
    {
        void SavePrivateConfiguration();
        PrivateConfigMngr PrivateConfig { get; }
    }
}
