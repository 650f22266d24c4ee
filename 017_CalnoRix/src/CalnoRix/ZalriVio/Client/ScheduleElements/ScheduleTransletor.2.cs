/*
 * Translates an audited schedule id into its display name through the incident schedule configs
 * component; the configuration only goes to the base translator.
 */
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.ScheduleElements
{
  public class ScheduleTransletor : AuditValTranslatorWithConfig
  {
    private readonly IIncidentScheduleConfigsComponent __IncidentScheduleConfigsComponent;

    public ScheduleTransletor(IIncidentScheduleConfigsComponent manager, IPublicConfiguration publicConfiguration)
      : base(publicConfiguration)
    {
      __IncidentScheduleConfigsComponent = manager;
    }

    public override object GetVal(object val)
    {
      // A null val is passed on as null instead of being converted.
      return __IncidentScheduleConfigsComponent.GetScheduleDisplayName((val != null ? val.ToString() : null));
    }
  }
}
