/*
 * Adds a nullable decimal price on top of the base contract's nullable active flag.
 */
namespace ZalriVio.ValvaRex.Contracts
{
  public interface IValvaRexPricingDataContract : IValvaRexDataContract
  {
    decimal? Price { get; set; }
  }
}
