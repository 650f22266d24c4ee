/*
 * Declares an empty public class with no members.
 */
using System.Xml.Serialization;
using ZalriVio.Horizon.API.Uag.Contracts;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Uag
{
    public class XmlObject
    {
    }
}
