/*
 * Root configuration object for shared credentials, holding the keyed collection under the
 * "SharedCredentials" category plus a timestamp. Default starts with an empty collection.
 */
namespace CalnoRix.ZalriVio.Client
{
  using CalnoRix.Configuration;

  public class SharedCredentialsConfig
  {
    public SharedCredentialsConfig()
    {
      this.SharedCredentials = SharedCredentialConfigCollection.Default;
    }

    public static SharedCredentialsConfig Default => new SharedCredentialsConfig();

    [ConfigElementAttribute(Category = "SharedCredentials", IsCollection = true)]
    public SharedCredentialConfigCollection SharedCredentials { get; set; }

    [ConfigAttribute]
    public long TimeStamp { get; set; }
  }
}
