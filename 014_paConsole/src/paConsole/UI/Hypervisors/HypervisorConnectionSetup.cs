/*
 * Holds one hypervisor connection entry's editable settings and its connection-test state, and
 * turns them into a HypervisorConnectViaSettings record. Changing eTestState clears
 * ErrorDescription unless the new state is Failed. It then raises PropertyChanged for
 * TestStatusImage, which maps the state to one of four icons loaded once by the static
 * constructor. CreateConfigurationItem(int) reuses the parameterless overload and adds a priority.
 * CreateLocalSettings builds the entry for the local console.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;

namespace paConsole.UI.Hypervisors
{
    public partial class HypervisorConnectionSetup : INotifyPropertyChanged
    {
        public string Name { get; set; }
        public string ObjectGuid { get; set; }
        /// <summary>
        /// Starts at Skip, so a new entry shows no icon until a test state is set.
        /// </summary>
        eTestState testStatus = eTestState.Skip;
        public bool IsRemoteComponent { get; set; }
        public bool StartAgent { get; set; }
        public HypervisorConnectViaSettings Config;

        public eTestState eTestState
        {
            get { return testStatus; }
            set
            {
                // Assigning the current state again returns here, so no event is raised and
                // ErrorDescription is kept.
                if (testStatus == value)
                    return;

                testStatus = value;
                
                // Only a Failed state keeps its error text; every other state clears it.
                if (testStatus != eTestState.Failed)
                    ErrorDescription = null;

                // The event names TestStatusImage because that derived value is what changes with
                // the state.
                if (propertyChangedEvent != null)
                    propertyChangedEvent(this, new PropertyChangedEventArgs("TestStatusImage"));
            }
        }

        static Image SuccessfullTest, FailedTest, TestInProgress, Warning;

        static HypervisorConnectionSetup()
        {
            SuccessfullTest = Properties.Resources.Vi;
            FailedTest = Properties.Resources.Deny2_16;
            TestInProgress = Properties.Resources.Waiting_16;
            Warning = Properties.Resources.Warning_16;
        }

        public System.Drawing.Image TestStatusImage
        {
            get
            {
                // For example, VersionMisMatch yields the Warning icon, while Skip or any unlisted
                // value yields null.
                switch (testStatus)
                {
                    case eTestState.Waiting:
                        return HypervisorConnectionSetup.TestInProgress;
                    case eTestState.Skip:
                        return null;
                    case eTestState.Success:
                        return HypervisorConnectionSetup.SuccessfullTest;
                    case eTestState.Failed:
                        return HypervisorConnectionSetup.FailedTest;
                    case eTestState.VersionMisMatch:
                        return HypervisorConnectionSetup.Warning;
                }

                return null;
            }
        }

        public HypervisorConnectViaSettings CreateConfigurationItem()
        {
            return new HypervisorConnectViaSettings
                       {
                           ObjectGuid = this.ObjectGuid,
                           DisplayName = this.Name, ConnectToRemoteComponent = IsRemoteComponent, StartAgent = StartAgent
                       };
        }

        /// <summary>
        /// The index becomes Priority, so index 2 gives Priority 2; all other fields come from the
        /// parameterless overload.
        /// </summary>
        public  HypervisorConnectViaSettings CreateConfigurationItem(int index)
        {
            var c = this.CreateConfigurationItem();
            c.Priority = index;
            return c;
        }

        PropertyChangedEventHandler propertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChangedEvent += value; }
            remove { propertyChangedEvent -= value; }
        }
        string errorDescription;
        public string ErrorDescription
        {
            get { return errorDescription; }
            set { errorDescription = value; }
        }

        public static HypervisorConnectionSetup CreateLocalSettings()
        {
            // Uses the empty Guid's string form as the identifier and leaves IsRemoteComponent and
            // StartAgent at false.
            return new HypervisorConnectionSetup()  {Name = "ZalriVio Console / Monitor", ObjectGuid = Guid.Empty.ToString()};
        }
    }
}
