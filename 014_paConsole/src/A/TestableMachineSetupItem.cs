/*
 * Wraps a machine setup record with a test outcome for display, and converts whole lists between
 * the plain and testable forms. Setting the test state raises a change notification for the status
 * image, so bound views show the matching icon. FromMachineSetupItems builds a testable copy of
 * each plain item and gives every copy the same key chain item. ToMachineSetupItems builds fresh
 * plain items from them, without the test state or error text.
 */
using paConsole.UI.Properties;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;

namespace A
{
  internal class TestableMachineSetupItem : paMachineSetupItem
  {
    /// <summary>
    /// Loaded once in the static constructor and shared by every instance, so all rows show the
    /// same image objects.
    /// </summary>
    private static readonly Image SuccessImage;
    private static readonly Image FailedImage;
    private static readonly Image WaitingImage;

    /// <summary>
    /// Starts at Skip, so a new item shows no status image until a test state is assigned.
    /// </summary>
    private eTestState testState = eTestState.Skip;

    static TestableMachineSetupItem()
    {
      SuccessImage = Resources.Vi;
      FailedImage = Resources.Deny2_16;
      WaitingImage = Resources.Waiting_16;
    }

    /// <summary>
    /// Declared with new, so code that holds the item as a paMachineSetupItem reaches the base
    /// member and not this one.
    /// </summary>
    public new eTestState eTestState
    {
      get
      {
        return this.testState;
      }
      set
      {
        // Assigning the current value returns early, so no notification is raised for a repeated
        // state.
        if (this.testState == value)
          return;
        this.testState = value;
        // The notification names TestStatusImage, because the image is worked out from this state
        // and would otherwise not refresh.
        this.FirePropertyChanged(nameof (TestStatusImage));
      }
    }

    public string ErrorDescription { get; set; }

    /// <summary>
    /// Read-only and derived each time it is read: Waiting, Success and Failed map to their shared
    /// images, while Skip or any other value gives null.
    /// </summary>
    [Browsable(true)]
    public new Image TestStatusImage
    {
      get
      {
        switch (this.testState)
        {
          case eTestState.Skip:
            return (Image) null;
          case eTestState.Waiting:
            return TestableMachineSetupItem.WaitingImage;
          case eTestState.Success:
            return TestableMachineSetupItem.SuccessImage;
          case eTestState.Failed:
            return TestableMachineSetupItem.FailedImage;
          default:
            return (Image) null;
        }
      }
    }

    /// <summary>
    /// Copies the base fields one by one into a new plain item, so test state and ErrorDescription
    /// are dropped. OperationType is not set on the copy.
    /// </summary>
    private static paMachineSetupItem ToMachineSetupItem(TestableMachineSetupItem item)
    {
      return new paMachineSetupItem()
      {
        bDiferentVersionDiscovered = item.bDiferentVersionDiscovered,
        bInstallMode = item.bInstallMode,
        bReady = item.bReady,
        CheckPing = item.CheckPing,
        ComputerName = item.ComputerName,
        Connection = item.Connection,
        Description = item.Description,
        DomainDnsName = item.DomainDnsName,
        DotNet = item.DotNet,
        FQDN = item.FQDN,
        FrameworkVersion = item.FrameworkVersion,
        Guid = item.Guid,
        Install = item.Install,
        KeyChainItem = item.KeyChainItem,
        NetBios = item.NetBios,
        oDiferentVersion = item.oDiferentVersion,
        OperationSkipped = item.OperationSkipped,
        OSVersion = item.OSVersion,
        Ping = item.Ping,
        Port = item.Port,
        Progress = item.Progress,
        Resolve = item.Resolve,
        RPC = item.RPC,
        Run = item.Run,
        SkipPreRequisites = item.SkipPreRequisites,
        Success = item.Success,
        WMI = item.WMI,
        SiteId = item.SiteId
      };
    }

    /// <summary>
    /// ComputerName is taken from the source's FQDN, not from its ComputerName. KeyChainItem comes
    /// from the argument instead of the source.
    /// </summary>
    private static TestableMachineSetupItem FromMachineSetupItem(paMachineSetupItem setupItem, KeyChainItem keyChainItem) => new TestableMachineSetupItem()
    {
      bDiferentVersionDiscovered = setupItem.bDiferentVersionDiscovered,
      bInstallMode = setupItem.bInstallMode,
      bReady = setupItem.bReady,
      CheckPing = setupItem.CheckPing,
      ComputerName = setupItem.FQDN,
      FQDN = setupItem.FQDN,
      Connection = setupItem.Connection,
      Description = setupItem.Description,
      DomainDnsName = setupItem.DomainDnsName,
      DotNet = setupItem.DotNet,
      FrameworkVersion = setupItem.FrameworkVersion,
      Guid = setupItem.Guid,
      Install = setupItem.Install,
      KeyChainItem = keyChainItem,
      NetBios = setupItem.NetBios,
      oDiferentVersion = setupItem.oDiferentVersion,
      OperationSkipped = setupItem.OperationSkipped,
      OperationType = setupItem.OperationType,
      OSVersion = setupItem.OSVersion,
      Ping = setupItem.Ping,
      Port = setupItem.Port,
      Progress = setupItem.Progress,
      Resolve = setupItem.Resolve,
      RPC = setupItem.RPC,
      Run = setupItem.Run,
      SkipPreRequisites = setupItem.SkipPreRequisites,
      Success = setupItem.Success,
      WMI = setupItem.WMI,
      SiteId = setupItem.SiteId
    };

    /// <summary>
    /// Keeps input order and returns an empty list for an empty input; a null input throws when the
    /// loop starts.
    /// </summary>
    public static BindingList<paMachineSetupItem> ToMachineSetupItems(BindingList<TestableMachineSetupItem> items)
    {
      BindingList<paMachineSetupItem> bindingList1 = new BindingList<paMachineSetupItem>();
      foreach (TestableMachineSetupItem item in items)
        bindingList1.Add(TestableMachineSetupItem.ToMachineSetupItem(item));
      return bindingList1;
    }

    /// <summary>
    /// Every resulting item gets the one keyChainItem passed in, whatever key chain each source
    /// item held.
    /// </summary>
    public static BindingList<TestableMachineSetupItem> FromMachineSetupItems(
      List<paMachineSetupItem> setupItems,
      KeyChainItem keyChainItem)
    {
      BindingList<TestableMachineSetupItem> bindingList1 = new BindingList<TestableMachineSetupItem>();
      foreach (paMachineSetupItem setupItem in setupItems)
        bindingList1.Add(TestableMachineSetupItem.FromMachineSetupItem(setupItem, keyChainItem));
      return bindingList1;
    }
  }
}
