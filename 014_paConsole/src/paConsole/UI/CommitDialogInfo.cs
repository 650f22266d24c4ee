namespace paConsole.UI {
  /// <summary>
  /// Holds per-transaction state for a commit dialog: an id, two flags and the dialog instance. It
  /// uses plain get/set properties with no checks.
  /// </summary>
  public class CommitDialogInfo {
    private int transactionId;
    private bool isShown;
    private bool isFinnish;
    private CommitChangesDialog commitDialog;

    public CommitDialogInfo(int id) {
      // Both flags start false and Dialog starts null until a caller sets them.
      this.TrasnactionId = id;
    }

    public int TrasnactionId {
      get {
        return this.transactionId;
      }
      set {
        this.transactionId = value;
      }
    }

    public bool IsShown {
      get {
        return this.isShown;
      }
      set {
        this.isShown = value;
      }
    }

    public bool IsFinnish {
      get {
        return this.isFinnish;
      }
      set {
        this.isFinnish = value;
      }
    }

    public CommitChangesDialog Dialog {
      get {
        return this.commitDialog;
      }
      set {
        this.commitDialog = value;
      }
    }
  }
}
