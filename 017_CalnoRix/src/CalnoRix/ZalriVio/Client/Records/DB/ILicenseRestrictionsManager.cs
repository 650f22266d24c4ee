/*
 * Contract for tracking license usage. It counts connected machines, cloud instances, NetScalers,
 * unmanaged VMs and sessions, keeps a running total grade, and exposes per-category coefficients,
 * the current Restrictions status, a RestrictionsManagerEvents object and two change events. Most
 * categories have paired Add and Remove members for both the count and the total grade.
 */
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.Records.Machines;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public interface ILicenseRestrictionsManager
    {
        /// <summary>
        /// Connected machines are counted per e_ServerPurpose, and the same purpose is passed to
        /// RemoveMachineConnected.
        /// </summary>
        void AddMachineConnected(e_ServerPurpose serverPurpose);
        void AddCloundInstance();
        void AddNetScaler();
        void AddUnmanagedVM();

        void RemoveCloudInstance();
        void RemoveNetScaler();
        void RemoveUnmanagedVM();

        /// <summary>
        /// Machine grade changes take an explicit integer weight. The cloud, NetScaler and
        /// unmanaged grade methods take none.
        /// </summary>
        void AddMachineGradeToTotalGrade(int licWeight);
        void RemoveMachineConnected(e_ServerPurpose e_ServerPurpose);
        void RemoveMachineGradeFromTotalGrade(int licWeight);
        void RemoveCloudGradeFromTotalGrade();
        void RemoveNetScalerGradeFromTotalGrade();
        void RemoveUnManagedGradeFromTotalGrade();
        void AddCloudToTotalGrade();
        void AddNetScalerToTotalGrade();
        void AddUnManagedToTotalGrade();

        int GetManagedVmCoefficient();
        int GetManagedServersCoefficient();
        int GetCloudCoefficient();
        /// <summary>
        /// Unlike the other four getters, the NetScaler one is named for restrictions rather than a
        /// coefficient, though it also returns an int.
        /// </summary>
        int GetNetScalerRestrictions();
        int GetUnmanagedVmsCoefficient();

        /// <summary>
        /// Sessions are tracked through AssociationRecord objects, with add, remove and update
        /// members.
        /// </summary>
        void AddSession(AssociationRecord oSessionRecord);
        void RemoveSession(AssociationRecord oSessionRecord);
        void UpdateSession(AssociationRecord oSessionRecord);

        Restrictions CurrentStatus { get; }
        RestrictionsManagerEvents RestrictionsManagerEvents { get; }

        event System.EventHandler Hasx86WarningChanged;

        event System.EventHandler LicenseWasSet;
    }
}
