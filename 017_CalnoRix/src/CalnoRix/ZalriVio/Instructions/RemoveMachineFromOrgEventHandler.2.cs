/*
 * Confirms removal of the selected repository records from the organization and cancels each
 * created action. Before the action runs, the user sees a warning prompt whose reply may be
 * cached. Any reply other than the accepted one cancels the invocation with a reason.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
  public class RemoveMachineFromOrgEventHandler : EngineActionEventHandler
  {
    public RemoveMachineFromOrgEventHandler()
    {
    }

    public override void OnActionInvokedOnSelectedRecords(
      ActionInvokedOnSelectedRecordsEventArgs e)
    {
      base.OnActionInvokedOnSelectedRecords(e);
      List<paRepositoryRecord> paRepositoryRecordList = new List<paRepositoryRecord>();
      // Each selected record is cast to paRepositoryRecord. With no selections the method returns
      // without prompting.
      foreach (paRepositoryRecord selectedRecord in e.SelectedRecords)
        paRepositoryRecordList.Add(selectedRecord);
      if (paRepositoryRecordList == null || paRepositoryRecordList.Count == 0)
        return;
      ActionInvokedOnSelectedRecordsEventArgs recordsEventArgs = e;
      string prompt = "You are about to remove the selected machine/s from your ZalriVio organization. You can re-add them and change their organizational assignment later using the “Add Machines” wizard.\r\nAre you sure you would like to proceed with the removal ?";
      string caption = "Remove machine from organization";
      int num1 = 3;
      int num2 = 14;
      // The cache path and name let the prompt remember a reply. Only option value 4 is marked for
      // saving, and that same value is the only reply that lets the removal proceed.
      CachedPromptReply cachedPromptReply = new CachedPromptReply();
      cachedPromptReply.Path = string.Format("SOFTWARE\\CalnoRix\\{0}\\Console", (object) "ZalriVio");
      cachedPromptReply.Name = "RemoveComputerFromOrgSkipShow";
      cachedPromptReply.SaveCacheOnlyFor = (UserOptions) 4;
      if (recordsEventArgs.Prompt(prompt, caption, (PromptLevel) num1, (UserOptions) num2, cachedPromptReply) == (UserOptions) 4)
        return;
      ((System.ComponentModel.CancelEventArgs) e).Cancel = true;
      e.CancleReason = "User aborted";
    }

    public override void OnActionCreated(ActionCreatedEventArgs e)
    {
      ((System.ComponentModel.CancelEventArgs) e).Cancel = true;
      try
      {
        _ = e.Record;
      }
      catch (Exception ex)
      {
        sxTrace.WriteEvent(TraceEventType.Error, sxDebug.GetRecursiveException(ex));
      }
    }

    public override bool HasUIComponent => false;
  }
}
