using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // An agent deployment task as the deployment provider drives it: the task follows its
    // machine's progress and result, and cancelling it aborts the machine's running steps.
    public class DeploymentTaskTests
    {
        [Fact]
        public void TheTaskFollowsTheMachineAndCancelAbortsIt()
        {
            var machine = new paMachineSetupItem { FQDN = "pc1.corp.local" };
            var task = new DeploymentTask(machine);

            machine.OperationStarted();
            machine.Description = "Installing";
            machine.SetProgressByPhase(7);
            machine.Success = eTestState.Success;
            Assert.Equal(("Installing", 100, true), (task.Description, task.Progress, task.IsSuccess()));

            task.Cancel();
            Assert.Throws<OperationCanceledException>(() => machine.CheckAborted());
        }

        [Fact]
        public void AFailedPhaseShowsAsFailedProgress()
        {
            var machine = new paMachineSetupItem();
            var task = new DeploymentTask(machine);

            machine.SetProgressByPhase(3);
            Assert.Equal(42, task.Progress);
            machine.SetProgressByPhase(-1);
            Assert.Equal(-1, task.Progress);
            Assert.False(task.IsSuccess());
        }
    }
}
