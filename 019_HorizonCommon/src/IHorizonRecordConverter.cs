/*
 * Converts a Record from ZalriVio.Horizon.API into a HorizonRecord.
 */
using System.Runtime.Remoting.Messaging;
using ZalriVio.Horizon.API;
using HorizonCommon.HorizonObjects;

namespace HorizonCommon
{
    public interface IHorizonRecordConverter
    {
        HorizonRecord ToHorizonRecord(Record record);
    }
}
