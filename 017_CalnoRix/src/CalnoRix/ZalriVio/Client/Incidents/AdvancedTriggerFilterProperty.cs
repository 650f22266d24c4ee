/*
 * Holds a pair of old and new string values, both null until they are set.
 */
namespace CalnoRix.ZalriVio.Client.Incidents {
  public class AdvancedTriggerFilterProperty {
    public AdvancedTriggerFilterProperty() {
    }
    
    public string OldValue {
      get { return _oldValue; }
      set { _oldValue = value; }
    }
    
    public string NewValue {
      get { return _newValue; }
      set { _newValue = value; }
    }
    
    string _oldValue;
    string _newValue;
  }
}
