using Microsoft.Win32;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
  public class IncidentsTimeSkew
  {
    public IncidentsTimeSkew()
    {
    }

    /// <summary>
    ///  Used to prevent issues caused by when an Incident returned in the future due to time skew between incident creator and 
    ///   ZalriVio console pc.
    ///  </summary>
    public static TimeSpan IncidentTimeSkew = TimeSpan.FromDays(0); 
    /// <summary>
    /// A missing value makes GetValue return null, which Convert.ToInt32 turns into 0, so the skew
    /// becomes zero; on any error the previous skew is kept.
    /// </summary>
    public static void ReadIncidentsTimeSkew()

    {
      try
      {
        using (var regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\CalnoRix\ZalriVio"))
        {
          // The skew is static, so one read applies to every user of it in the process.
          if (regKey != null)
            IncidentTimeSkew = TimeSpan.FromMinutes(Convert.ToInt32(regKey.GetValue("IncidentsTimeSkewInMinutes")));
        }
      }
      catch (Exception)
      { 
      }
    }
  }

}
