/*
 * Passes record-update notifications on to the base observable's handling only when they touch one
 * of a watched set of property names. The set is seeded from the constructor list and can be
 * edited or swapped while updates arrive, and every access locks the current set.
 */
namespace CalnoRix.ZalriVio.Client.Observables
{
  using CalnoRix.ZalriVio.Client.Observables.DBEvents;
  using CalnoRix.ZalriVio.Client.Records.DB;
  using CalnoRix.ZalriVio.Client.Throttling;
  using System;
  using System.Collections.Generic;

  public class DBRecordFieldsObservable : DBRecordObservable
  {
    internal DBRecordFieldsObservable(ResourceDescriptor resourceDescriptor, RecordsDB recordsDB, IObservableLoggerFactory loggerFactory, IPartitionedTaskFactory<Guid> taskFactory, List<string> propertyNames)
      : base(resourceDescriptor, recordsDB, loggerFactory, taskFactory)
    {
      // ToHashSet drops duplicate names from the list, so each name is checked at most once per
      // update.
      InterstingPropertiesNames = propertyNames.ToHashSet();
    }

    HashSet<string> _InterstingPropertiesNames;

    public HashSet<string> InterstingPropertiesNames
    {
      get { return _InterstingPropertiesNames; }
      private set { _InterstingPropertiesNames = value; }
    }

    internal override void HandleUpdate(UpdateRecordEventArgs args)
    {
      lock(InterstingPropertiesNames)
      {
        foreach(var interestingProopertyName in InterstingPropertiesNames)
        {
          // With an empty set the loop never runs, so the update is dropped.
          if(args.Context.HasUpdateOn(interestingProopertyName)) // Is this property updated ?
          {
            base.HandleUpdate(args);
            // Stopping at the first match means the base handler runs at most once per update,
            // even when several watched properties changed.
            break;
          }
        }
      }
    }

    public void AddProperty(string propertyName)
    {
      lock(InterstingPropertiesNames)
      {
        if(!InterstingPropertiesNames.Contains(propertyName)) // no need to add if already exist
        {
          var keepGoing = InterstingPropertiesNames.Add(propertyName);
        }
      }
    }

    public void RemoveProperty(string propertyName)
    {
      lock(InterstingPropertiesNames)
      {
        if(InterstingPropertiesNames.Contains(propertyName)) // no need to Remove if not exist
        {
          InterstingPropertiesNames.Remove(propertyName);
        }
      }
    }

    public void ReplaceInterstingProperites(List<string> PropertyNames)
    {
      lock(InterstingPropertiesNames)
      {
        // Builds a new set from the list, with duplicates dropped as in the constructor; calls
        // made after this lock the new set instead of the old one.
        InterstingPropertiesNames = PropertyNames.ToHashSet();
      }
    }
  }
}
