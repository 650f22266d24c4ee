/*
 * Names a keyed configuration collection of shared-credential elements; Default returns a new,
 * empty instance.
 */
namespace CalnoRix.ZalriVio.Client
{
  using CalnoRix.Configuration;

  public class SharedCredentialConfigCollection : KeyedConfigurationCollection<SharedCredentialConfigElement>
  {
    public SharedCredentialConfigCollection()
    {
    }

    public static SharedCredentialConfigCollection Default => new SharedCredentialConfigCollection();
  }
}
