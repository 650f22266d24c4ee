using System;
using System.Collections.Generic;
using CalnoRix.ServicesDashboardShared;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Instructions;
using Xunit;

namespace CalnoRix.Tests.Instructions
{
    public class InstructionHandlerTests
    {
        private const string StartService = "F7741AE0-B40D-11DF-AC17-B985DFD72085";
        private const string RestartService = "46660cd1-1954-417e-9ef1-bffd48ae3b3a";

        private class RecordingManager : IInsructionManager
        {
            public readonly List<paAction> Posted = new List<paAction>();
            public void ProcessActionRequest(paAction oRequest) { }
            public paAction QueryActionByPath(string sActionPath) { return null; }
            public void PostActionStatus(paAction oAction) { Posted.Add(oAction); }
            public void PostActionMessage(paAction oActionMessage) { }
            public void AbortAction(paAction oAction) { }
        }

        private class FailingHandler : ActionHandler
        {
            public override void Run(paAction oAction)
            {
                throw new InvalidOperationException("service not found");
            }
        }

        [Fact]
        public void StartServiceInstructionBuildsItsRequestThroughItsEventHandler()
        {
            Instruction instruction = InstructionFactory.GetInstructionByID(StartService);
            ActionEventHandler handler = instruction.GetActionEventHandler();
            Assert.IsType<StartServiceEventHandler>(handler);

            var action = new paAction { InstructionId = instruction.ID, PropertyBag = handler.CreateDefaultActionPropertyBag() };
            action.SetProperty("ServiceName", "Spooler");
            action.SetProperty("notDeclared", "ignored");
            handler.OnActionCreated(new ActionCreatedEventArgs(null, action));

            Assert.Equal((int)ServiceProviderOperationCode.Start, action.GetProperty("opCode"));
            Assert.Equal("Spooler", action.GetProperty("serviceName"));
            Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, action.GetProperty("zalriVioUserId"));
            Assert.Null(action.GetProperty("notDeclared"));
        }

        [Fact]
        public void RestartServiceInstructionSetsTheRestartCodeThroughItsEventHandler()
        {
            ActionEventHandler handler = InstructionFactory.GetInstructionByID(RestartService).GetActionEventHandler();
            Assert.IsType<RestartServiceEventHandler>(handler);

            var action = new paAction { InstructionId = RestartService, PropertyBag = handler.CreateDefaultActionPropertyBag() };
            action.SetProperty("serviceName", "Spooler");
            action.SetProperty("opCode", (int)ServiceProviderOperationCode.Start);
            handler.OnActionCreated(new ActionCreatedEventArgs(null, action));

            Assert.Equal((int)ServiceProviderOperationCode.OPCODE_SERVICE_RESTART, action.GetProperty("opCode"));
            Assert.Equal("Spooler", action.GetProperty("serviceName"));
        }

        [Fact]
        public void ActionPropertyValuesKeepTheirTypeThroughTheirText()
        {
            var property = new ActionProperty("p", ActionPropertyType.String, false, "");
            property.SetValue(TimeSpan.FromMinutes(90));
            Assert.Equal(TimeSpan.FromMinutes(90), property.GetValue());
            property.SetValue(new DateTime(2020, 5, 1, 12, 0, 0));
            Assert.Equal(new DateTime(2020, 5, 1, 12, 0, 0), property.GetValue());
            property.SetValue(7.5);
            Assert.Equal(7.5, property.GetValue());
            property.SetValue(new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, (string[])property.GetValue());
            property.SetValue(null);
            Assert.Null(property.GetValue());
        }

        [Fact]
        public void HandlerReportsSuccessOrTheErrorOfItsRunToTheManager()
        {
            var manager = new RecordingManager();
            var done = new paAction { InstructionId = StartService, PropertyBag = new ActionPropertyBag() };
            new EmptyRunActionHandler().Start(done, manager, eActionExecutionContext.Agent);

            var failed = new paAction { InstructionId = StartService, PropertyBag = new ActionPropertyBag() };
            new FailingHandler().Start(failed, manager, eActionExecutionContext.Agent);

            var unknown = new paAction { InstructionId = "not-an-instruction", PropertyBag = new ActionPropertyBag() };
            Assert.Throws<Exception>(() => new EmptyRunActionHandler().Start(unknown, manager, eActionExecutionContext.Agent));

            Assert.Equal(new[] { done, failed }, manager.Posted);
            Assert.Equal("Start Service", done.Title);
            Assert.Equal(eActionResult.Success, done.eResult);
            Assert.Equal(eActionState.Done, done.eExecutionStatus);
            Assert.Equal(eActionResult.Error, failed.eResult);
            Assert.Equal(eActionState.Done, failed.eExecutionStatus);
            Assert.Contains("service not found", failed.sMessage);
        }

        [Fact]
        public void ARunningActionIsDeletedByItsIdGivenInAnotherCase()
        {
            var running = new TargetRunningList();
            var action = new paAction { ActionId = Guid.NewGuid().ToString(), sTargetAgent = "pc1" };
            running.Add(action);

            Assert.Same(action, running.Delete(action.ActionId.ToUpperInvariant()));
            Assert.Equal(0, running.GetActionCount("pc1"));
        }

        [Fact]
        public void ATimedOutActionCarriesItsStartTimeAsADate()
        {
            var running = new TargetRunningList();
            var late = new paAction { ActionId = Guid.NewGuid().ToString(), sTargetAgent = "pc1", Timeout = TimeSpan.FromSeconds(-10), PropertyBag = new ActionPropertyBag() };
            var waiting = new paAction { ActionId = Guid.NewGuid().ToString(), sTargetAgent = "pc1", Timeout = TimeSpan.FromMinutes(5), PropertyBag = new ActionPropertyBag() };
            running.Add(late);
            running.Add(waiting);

            Assert.Equal(new[] { late }, running.DeleteTimeoutActions());
            var started = Assert.IsType<DateTime>(late.GetProperty("startTime"));
            Assert.InRange(DateTime.UtcNow - started, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        }

        private class RecordingSender : ISendActions
        {
            public readonly List<paAction> Sent = new List<paAction>();
            public void SendAction(paAction oAction) { Sent.Add(oAction); }
        }

        private static paAction Reported(paAction sent, eActionResult result, string message)
        {
            return new paAction { ActionId = sent.ActionId, sPath = sent.sPath, eExecutionStatus = eActionState.Done, eResult = result, sMessage = message, PropertyBag = sent.PropertyBag };
        }

        [Fact]
        public void ASyncedProcedureSendsItsActionsInOrderAsEachIsDoneAndStopsAtTheFirstFailure()
        {
            var sender = new RecordingSender();
            var procedure = new SyncedProcedure(sender, null);
            var stop = new paAction { ActionId = Guid.NewGuid().ToString(), InstructionId = StartService, iExecutionOrder = 1, PropertyBag = new ActionPropertyBag() };
            var start = new paAction { ActionId = Guid.NewGuid().ToString(), InstructionId = StartService, iExecutionOrder = 2, PropertyBag = new ActionPropertyBag() };
            var restart = new paAction { ActionId = Guid.NewGuid().ToString(), InstructionId = StartService, iExecutionOrder = 3, PropertyBag = new ActionPropertyBag() };
            procedure.Add(start);
            procedure.Add(stop);
            procedure.Add(restart);

            procedure.Start();
            Assert.Equal(new[] { stop }, sender.Sent);
            procedure.UpdateStatus(Reported(stop, eActionResult.Success, ""));
            Assert.Equal(new[] { stop, start }, sender.Sent);
            Assert.Equal(eActionState.Waiting, procedure.eExecutionStatus);
            procedure.UpdateStatus(Reported(start, eActionResult.Error, "Access is denied"));

            Assert.Equal(new[] { stop, start }, sender.Sent);
            Assert.Equal((eActionState.Done, eActionResult.Error, "Access is denied", 100),
                (procedure.eExecutionStatus, procedure.eResult, procedure.sMessage, procedure.iProgress));
        }

        [Fact]
        public void AnASyncProcedureSendsAllItsActionsAtOnceAndEndsCompleteWithErrorWhenOnlySomeFail()
        {
            var sender = new RecordingSender();
            var procedure = new ASyncProcedure(sender, null);
            var pc1 = new paAction { ActionId = Guid.NewGuid().ToString(), InstructionId = StartService, sTargetAgent = "pc1", PropertyBag = new ActionPropertyBag() };
            var pc2 = new paAction { ActionId = Guid.NewGuid().ToString(), InstructionId = StartService, sTargetAgent = "pc2", PropertyBag = new ActionPropertyBag() };
            procedure.Add(pc1);
            procedure.Add(pc2);

            procedure.Start();
            Assert.Equal(new[] { pc1, pc2 }, sender.Sent);
            procedure.UpdateStatus(Reported(pc2, eActionResult.Error, "The service did not respond"));
            Assert.Equal((eActionState.Waiting, 50), (procedure.eExecutionStatus, procedure.iProgress));
            procedure.UpdateStatus(Reported(pc1, eActionResult.Success, ""));

            Assert.Equal((eActionState.Done, eActionResult.CompleteWithError, "The service did not respond", 100),
                (procedure.eExecutionStatus, procedure.eResult, procedure.sMessage, procedure.iProgress));
        }
    }
}
