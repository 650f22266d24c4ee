/*
 * Declares a contract with a nullable active flag that implementers can read and write.
 */
namespace ZalriVio.ValvaRex.Contracts
{
  public interface IValvaRexDataContract
  {
    bool? IsActive { get; set; }
  }
}
