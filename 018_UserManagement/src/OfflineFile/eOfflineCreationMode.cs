namespace UserManagement.OfflineFile
{
  /// <summary>
  /// Only TrialMode allows server-side creation; None and CommercialMode forbid it.
  /// </summary>
  public enum eOfflineCreationMode
  {
    // May not be created
		None, 
    
    // May be created by a % of the enterprise computers. (by the server) and assigned to the computers
		TrialMode,
    
    // May not be created!. !!!!!!
    // All computers need to be provided in the enterprise file and processed. 
    CommercialMode
  } 
}
