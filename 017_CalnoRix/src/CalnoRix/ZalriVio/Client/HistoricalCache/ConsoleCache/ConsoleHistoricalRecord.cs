/*
 * A console-side record stored under a new guid that keeps the source record's id as OldKey.
 * UpdateData applies incoming updates to its own properties, while SimulateDataCollection builds
 * new record data from the same updates instead. Both set ObjectGuid to this record's guid. When
 * the rolling data has an alternative name, both also put that name into the table's server-name
 * property.
 */
using System;
using CalnoRix.Common;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.Controllers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Common;
namespace CalnoRix.ZalriVio.Client.HistoricalCache.ConsoleCache
{
  public class ConsoleHistoricalRecord : ZalriVioBaseRecord
  {
    private RollingHistoricalData rollingData;
    private string oldKey;

    #region properties
    public string OldKey
    {
      get { return oldKey; }
      set { oldKey = value; }
    }
    #endregion properties
    #region methods


    /// <summary>
    /// The base gets the new guid, not data.RecordId, so the source id survives only in OldKey.
    /// UpdateData runs last because it reads rollingData.
    /// </summary>
    public ConsoleHistoricalRecord(ZalriVioRecordData data, RollingHistoricalData rollingData, string newGuid)
      : base(data.TableName, newGuid)
    {
      this.rollingData = rollingData;      
      OldKey = data.RecordId;
      UpdateData(data);
    }

    public void UpdateData(ZalriVioRecordData data)
    {
      if (Properties == null)
        return;
      string serverNameProp = string.Empty;
      if (this.rollingData != null && !string.IsNullOrEmpty(this.rollingData.AlternativeName))
      {
        serverNameProp = GetServerNameProperty(this.EntityName);
      }
      foreach (PropertyUpdate update in data.Properties)
      {
        string propName = update.PropertyName;
        if (!Properties.ContainsKey(propName))
        {
          // An unknown property ends the loop, so later updates in the list are not applied;
          // SimulateDataCollection skips it instead.
          return;
        }
        Object newVal = update.Value;
        if (propName.Equals("ObjectGuid"))
          newVal = this.ObjectGuid;
        if (this.rollingData != null)
        {
          if (propName == serverNameProp)
          {

            newVal = this.rollingData.AlternativeName;
          }

        }
        // The caller's update object is rewritten with the substituted value.
        update.Value = newVal;

        Properties[propName].RecieveInformationUpdate(newVal, PerfDataUpdateContext.PerfDataContext);
        if (update.Value is PerfData)
        {
          // This is read after the property took the new value, and is then used to update the
          // incoming PerfData's averages.
          PerfData existingVal = Properties[propName].Value as PerfData;
          if (existingVal != null)
            ((PerfData)update.Value).UpdateAvgs(existingVal);
        }
      }
    }


    public ZalriVioRecordData SimulateDataCollection(ZalriVioRecordData data)
    {
      ZalriVioRecordData res = CreateRecordData();
      if (Properties == null)
        return res;
      string serverNameProp = string.Empty;
      if (this.rollingData != null && !string.IsNullOrEmpty(this.rollingData.AlternativeName))
      {
        serverNameProp = GetServerNameProperty(this.EntityName);
      }
      foreach (PropertyUpdate update in data.Properties)
      {
        string propName = update.PropertyName;
        if (!Properties.ContainsKey(propName))
        {          
          continue;
        }
        Object newVal = update.Value;
        if (propName.Equals("ObjectGuid"))
          newVal = this.ObjectGuid;
        if (this.rollingData != null)
        {
          if (propName == serverNameProp)
          {

            newVal = this.rollingData.AlternativeName;
          }

        }

        UpdateRecordProperty(res, update.PropertyName, newVal, PerfDataUpdateContext.PerfDataContext);
      }
      return res;
    }


    /// <summary>
    /// For example, "Computers" gives "sName"; tables other than Computers, Sessions and Processes
    /// give an empty string.
    /// </summary>
    public static string GetServerNameProperty(string tableName)
    {
      switch (tableName)
      {
        case "Computers":
          return "sName";
        case "Sessions":
          return "sServerName";
        case "Processes":
          return "sServerName";
      }
      return string.Empty;
    }


    #endregion methods


  }
}
