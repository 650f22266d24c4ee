/*
 * Extends the catalog type mapping contract with a nullable update timestamp that is exposed as a
 * data contract member.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using ZalriVio.CuCatalog.Contracts;

namespace ZalriVio.ValvaRex.Contracts
{
  [DataContract]
  public class TypeMappingOutputDataContract : TypeMappingDataContract
  {
    public TypeMappingOutputDataContract()
    { }

    /// <summary>
    /// Forwards type, CPU and memory unchanged to the base constructor, so Updated stays null until
    /// it is assigned.
    /// </summary>
    public TypeMappingOutputDataContract(string type, int cpu, double memory)
      : base(type, cpu, memory)
    { }

    /// <summary>
    /// Type created/updated time.
    /// </summary>
    [DataMember(Order = 1)]
    public DateTime? Updated { get; set; }
  }
}
