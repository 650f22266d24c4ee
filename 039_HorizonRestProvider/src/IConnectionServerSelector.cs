/*
 * Strategy for choosing one connection server from a list of candidates.
 */
using System.Collections.Generic;
namespace HorizonRestProvider
{
  public  interface IConnectionServerSelector
    {
      string  SelectConnectionServer(List<string> connectionServersList);
    }
}
