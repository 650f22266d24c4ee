/*
 * Holds the counters and flags reported at a check-in, and turns part of them into an encrypted
 * string and back. GetCheckInDataEncryptedString joins the first nineteen values with ';' in a
 * fixed order and encrypts the result with PasswordRegularEncryptor. GetCheckInDataFromString
 * decrypts and reads the fields back by position, so writer and parser must keep the same order.
 * The parser accepts shorter payloads, filling only the fields present. The remaining properties,
 * from the incident reporter values onward, are never written to the string and so do not survive
 * a round trip. UpdateCounters and the Reset methods change parts of the state in place between
 * check-ins.
 */
using CalnoRix.General;

using System;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;

namespace UserManagement.CheckInData
{
    public class CheckInData
    {
        public int CountGPServers { get; set; }
        public int CountTerminalServers { get; set; }
        public int CountWokStations { get; set; }
        public int CountSessions { get; set; }
        public bool IsCrossedLicenseRestriction { get; set; }
        public bool UsedControllers { get; set; }
        public bool UsedActions { get; set; }
        public bool IsCheckInOnForeground { get; set; }
        public bool IsActiveForm { get; set; }
        public string CheckInType { get; set; }
        public int TotalLicenseConsumption { get; set; }

        public bool IsCheckInProcessOnForeground { get; set; }
        public bool IsCheckInSessionOnForeground { get; set; }

        public string ConfigurationService { get; set; }
        
        public bool HasSharedConfig { get; set; }
        public bool IsSecuredOrg { get; set; }
        public int TerminalServerSessions { get; set; }
        public string PrefferedServerAccessError { get; set; }
        public int PrefferedServerAccessErrorCount { get; set; }
        /// <summary>
        /// This and the next property are not part of the encrypted string.
        /// </summary>
        public string IncidentReporterLastError { get; set; }
        public int IncidentReporterErrorCount { get; set; }

        /// <summary>
        /// None of the properties from here to the end of the class are serialized, so a parsed
        /// object has them all at their defaults.
        /// </summary>
        public int TotalVMs { get; set; }
        public int TotalHosts { get; set; }
        public int XenServerHosts { get; set; }
        public int MaxNutanixHosts { get; set; }
        public int VSphereHosts { get; set; }
        public int HyperVServerHosts { get; set; }
        public int XDSessions { get; set; }
        public int LastCountCloudInstances { get; set; }
        public int LastCountNetScalers { get; set; }
        public int LastCountUnmanagedVMs { get; set; }
        public int ServerCoefficient { get; set; }
        public int WorkstationCoefficient { get; set; }
        public int CloudInstancesCoefficient { get; set; }
        public int NetScalerRestrictions { get; set; }
        public int UnmanagedVMsCoefficient { get; set; }
        public int MaxVsanDatastores { get; set; }
        public int MaxLinuxMachines { get; set; }
        public int LastHorizonEnv { get; set; }
        public int LastHorizonPods { get; set; }
        public int LastHorizonPools { get; set; }
        public int LastHorizonFarms { get; set; }
        public int LastHorizonAppPools { get; set; }
        public int LastHorizonSessions { get; set; }
        public int LastHorizonMachines { get; set; }
        public int TotalClientMetricsSessions { get; set; }
        public int LastAzureSubscriptions { get; set; }
        public int LastAzureMachines { get; set; }
        public int LastAzureResourceGroups { get; set; }
        public int LastAvdWorkSpaces { get; set; }
        public int LastAvdMachines { get; set; }
        public int LastAvdApplicationGroups { get; set; }
        public int LastAvdHostPools { get; set; }
        public int AddedMonitors { get; set; }
        public int AddedHypervisors { get; set; }
        public int AddedSites { get; set; }
        public int AddedAWSCloudConnections { get; set; }
        public int AAUseAttempt { get; set; }
        public int TotalAA { get; set; }
        public int EnabledAA { get; set; }
        public int NumberRunsAA { get; set; }
        public bool UsingCUVS { get; set; }
        public bool UsingCUVH { get; set; }
        public long CommitedBytes { get; set; }
        /// <summary>
        /// This object is not serialized either, so it is null after GetCheckInDataFromString.
        /// </summary>
        public LibUserManagement.CuManagementOperations cuManagementOperations { get; set; }

        public string GetCheckInDataEncryptedString()
        {

            try
            {
                
                
                // The order here is the format: index 0 is CountGPServers and index 18 is
                // PrefferedServerAccessErrorCount, matching the parser. Booleans are written as
                // "True" or "False", which Convert.ToBoolean reads back, and a null string becomes
                // an empty field. The string fields must not hold ';', or every later field moves
                // to a new index when split.
                string sCheckInData = CountGPServers + ";" + CountTerminalServers + ";" + CountWokStations + ";" + CountSessions + ";" +
                                IsCrossedLicenseRestriction + ";" + UsedControllers + ";" + UsedActions + ";" + IsCheckInOnForeground + ";" + IsActiveForm
                                + ";" + CheckInType + ";" + TotalLicenseConsumption + ";" + IsCheckInProcessOnForeground + ";" + IsCheckInSessionOnForeground
                                + ";" + ConfigurationService + ";" + HasSharedConfig + ";" + IsSecuredOrg + ";" + TerminalServerSessions + ";" 
                                +PrefferedServerAccessError + ";" + PrefferedServerAccessErrorCount;

                // Any failure in concatenation or encryption goes to the catch below.
                string sEecrypted = PasswordRegularEncryptor.EncryptString(sCheckInData);
                return sEecrypted;

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error during GetCheckInDataEncryptedString in CheckInData. " + sxDebug.GetRecursiveException(ex));

                // Failure gives an empty string, not null.
                return string.Empty;

            }


        }


        /// <summary>
        /// Returns a default-filled object for empty or short input, a filled object for a valid
        /// payload, and null when decryption or conversion throws, so callers must handle both null
        /// and a default object.
        /// </summary>
        public static CheckInData GetCheckInDataFromString(string sData)
        {

            

            try
            {


                CheckInData result = new CheckInData();
                string sDecrypted = PasswordRegularEncryptor.DecryptString(sData);
                // An empty or null decryption result gives an object with all defaults.
                if (string.IsNullOrEmpty(sDecrypted)) return result;


                string[] data = sDecrypted.Split(';');

                // The first eight fields are required; with fewer, the defaults are returned
                // rather than null.
                if (data == null || data.Length < 8) return result;

                // For example, the payload "3;1;10;4;False;True;False;True" sets CountGPServers 3,
                // CountTerminalServers 1, CountWokStations 10, CountSessions 4, and the four
                // booleans in order.
                result.CountGPServers = Convert.ToInt32(data[0]);
                result.CountTerminalServers = Convert.ToInt32(data[1]);
                result.CountWokStations = Convert.ToInt32(data[2]);
                result.CountSessions = Convert.ToInt32(data[3]);
                result.IsCrossedLicenseRestriction = Convert.ToBoolean(data[4]);
                result.UsedControllers = Convert.ToBoolean(data[5]);
                result.UsedActions = Convert.ToBoolean(data[6]);
                result.IsCheckInOnForeground = Convert.ToBoolean(data[7]);
                // Optional fields are read in tiers by count: 9 adds IsActiveForm, 10 adds
                // CheckInType, 14 adds indexes 10 to 13, 17 adds 14 to 16, and 19 adds 17 and 18.
                // A 12-field payload therefore fills indexes 0 to 9 and ignores 10 and 11.
                if (data.Length >= 9) result.IsActiveForm = Convert.ToBoolean(data[8]);
                if (data.Length >= 10) result.CheckInType = Convert.ToString(data[9]);

                if (data.Length >= 14)
                {
                    result.TotalLicenseConsumption = Convert.ToInt32(data[10]);
                    result.IsCheckInProcessOnForeground = Convert.ToBoolean(data[11]);
                    result.IsCheckInSessionOnForeground = Convert.ToBoolean(data[12]);
                    result.ConfigurationService = Convert.ToString(data[13]);
                }

                if (data.Length >= 17)
                {                    
                    result.HasSharedConfig = Convert.ToBoolean(data[14]);
                    result.IsSecuredOrg = Convert.ToBoolean(data[15]);
                    result.TerminalServerSessions = Convert.ToInt32(data[16]);
                }

                if (data.Length >= 19)
                {
                    result.PrefferedServerAccessError = Convert.ToString(data[17]);
                    result.PrefferedServerAccessErrorCount = Convert.ToInt32(data[18]);
                }

                return result;
            }
            catch (Exception ex)
            {
                // A non-numeric or non-boolean field throws in Convert and lands here.
                System.Diagnostics.Trace.WriteLine("Error during GetCheckInDataFromString in CheckInData. " + sxDebug.GetRecursiveException(ex));

                return null;
            }
        }

        /// <summary>
        /// Overwrites only the three machine counts; CountSessions and everything else stay as they
        /// are.
        /// </summary>
        public void UpdateCounters(int countGPServers, int countTerminalServers, int countWokStations)
        {
            CountGPServers = countGPServers;
            CountTerminalServers = countTerminalServers;
            CountWokStations = countWokStations;
        }

        /// <summary>
        /// Clears every boolean except HasSharedConfig, IsSecuredOrg, UsingCUVS and UsingCUVH.
        /// </summary>
        public void ResetBooleans()
        {
            IsCrossedLicenseRestriction = false;
            UsedActions = false;
            UsedControllers = false;
            IsCheckInOnForeground = false;
            IsCheckInProcessOnForeground = false;
            IsCheckInSessionOnForeground = false;
            IsActiveForm = false;
            // CheckInType is not cleared to null but set to the free license class constant.
            CheckInType = License.cuLicenseClass.Const_PROP_FreeLicenseClass;
        }

        /// <summary>
        /// Clears the incident reporter's error count and last error after a check-in.
        /// </summary>
        public void ResetIncidentsErrors()
        {
            IncidentReporterLastError = null;
            IncidentReporterErrorCount = 0;
        }

        /// <summary>
        /// Clears the bytes committed since the last check-in.
        /// </summary>
        public void ResetCommitedBytes()
        {
            CommitedBytes = 0;
        }

        /// <summary>
        /// Clears the automation attempt and run counts, as the engine does for its own copies.
        /// </summary>
        public void ResetAAValues()
        {
            // TotalAA and EnabledAA are left unchanged.
            AAUseAttempt = 0;
            NumberRunsAA = 0;
        }

    }
}
