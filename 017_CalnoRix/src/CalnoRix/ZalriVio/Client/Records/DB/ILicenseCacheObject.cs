/*
 * Defines the license cache, which counts connected machines, cloud instances, NetScalers, Linux
 * machines and unmanaged VMs, and keeps a total grade built from them. Counts and grade are
 * changed through separate methods, such as AddMachineConnected beside
 * AddMachineGradeToTotalGrade, and each Add has a matching Remove. Coefficients and restrictions
 * are read through the Get methods. Sessions are tracked from AssociationRecord instances.
 * Crossed-license state is read through IsCrossedLicense and cleared through
 * ResetRestrictionsCrossed.
 */
using System;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.Records.Associations;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public interface ILicenseCacheObject
    {
        void AddMachineConnected(e_ServerPurpose serverPurpose);
        void AddCloundInstance();
        void AddNetScaler();
        void AddLinux();
        void AddUnmanagedVM();
        void RemoveCloudInstance();
        void RemoveNetScaler();
        void RemoveLinux();
        void RemoveUnmanagedVM();
        /// <summary>
        /// Only the machine grade takes an explicit weight; the cloud, NetScaler, Linux and
        /// unmanaged grade methods take none.
        /// </summary>
        void AddMachineGradeToTotalGrade(int licWeight);
        void RemoveMachineConnected(e_ServerPurpose e_ServerPurpose);
        void RemoveMachineGradeFromTotalGrade(int licWeight);
        void RemoveCloudGradeFromTotalGrade();
        void RemoveNetScalerGradeFromTotalGrade();
        void RemoveLinuxGradeFromTotalGrade();
        void RemoveUnManagedGradeFromTotalGrade();
        void AddCloudToTotalGrade();
        void AddNetScalerToTotalGrade();
        void AddLinuxToTotalGrade();
        void AddUnManagedToTotalGrade();
        int GetManagedVmCoefficient();
        int GetManagedServersCoefficient();
        int GetCloudCoefficient();
        int GetNetScalerRestrictions();
        int GetLinuxRestrictions();
        int GetUnmanagedVmsCoefficient();
        void AddSession(AssociationRecord oSessionRecord);
        void RemoveSession(AssociationRecord oSessionRecord);
        void UpdateSession(AssociationRecord oSessionRecord);
        Restrictions CurrentStatus { get; }
        RestrictionsManagerEvents RestrictionsManagerEvents { get; }
        event EventHandler Hasx86WarningChanged;
        event EventHandler LicenseWasSet;
        bool IsMonitor { get; set; }
        LicenseRestrictionsClass LicenseRestrictions { get; }
        CrossedLicense IsCrossedLicense();
        void ResetRestrictionsCrossed();
        eRestrictionCrossedStatus ShowRestrictionCrossedMessage();
    }
}
