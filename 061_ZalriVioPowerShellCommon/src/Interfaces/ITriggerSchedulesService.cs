/*
 * WCF contract for trigger schedules: it lists all schedules and creates, updates or deletes one
 * per request, and all three changes return Tasks of response objects. The using aliases below pin
 * each request and response name to the Schedules namespace, so these names resolve to those types
 * even if another imported namespace has a type with the same name.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using CreateTriggerScheduleRequest = ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.CreateTriggerScheduleRequest;
using CreateTriggerScheduleResponse = ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.CreateTriggerScheduleResponse;
using DeleteTriggerScheduleRequest = ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.DeleteTriggerScheduleRequest;
using DeleteTriggerScheduleResponse = ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.DeleteTriggerScheduleResponse;
using GetTriggerSchedulesResponse = ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.GetTriggerSchedulesResponse;
using UpdateTriggerScheduleRequest = ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.UpdateTriggerScheduleRequest;
using UpdateTriggerScheduleResponse = ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.UpdateTriggerScheduleResponse;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface ITriggerSchedulesService : IPowershellService
    {
        /// <summary>
        /// Takes no arguments and returns synchronously, unlike the three change operations.
        /// </summary>
        [OperationContract]
        GetTriggerSchedulesResponse GetTriggerSchedules();

        [OperationContract]
        Task<CreateTriggerScheduleResponse> CreateTriggerSchedule(CreateTriggerScheduleRequest request);

        [OperationContract]
        Task<UpdateTriggerScheduleResponse> UpdateTriggerSchedule(UpdateTriggerScheduleRequest request);

        /// <summary>
        /// Delete returns a response object, not a bare Task like RemoveSite in ISitesService.
        /// </summary>
        [OperationContract]
        Task<DeleteTriggerScheduleResponse> DeleteTriggerSchedule(DeleteTriggerScheduleRequest request);
    }
}
