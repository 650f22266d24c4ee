using System;
using System.Collections.Generic;
using System.Threading;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Instructions;
using Newtonsoft.Json.Linq;
using Xunit;
using ApiSignature = CalnoRix.ZalriVio.Client.ActionsApiHandlers.SignatureBuilder;

namespace CalnoRix.Tests.Instructions
{
    public class InstructionApiTests
    {
        private static ActionConfig WriteInput(string instructionId, Dictionary<string, object> parameters)
        {
            ActionEventHandler handler = InstructionFactory.GetInstructionByID(instructionId).GetActionEventHandler();
            var config = new ActionConfig(instructionId) { PropertyBag = handler.CreateDefaultActionPropertyBag() };
            handler.WriteInputParam(new UserInputEventArgs { Signature = handler.GetSignature(instructionId), Config = config, Parameters = parameters });
            return config;
        }

        [Fact]
        public void RefreshMachinePolicyShowsItsSignatureAndTurnsTheCallersInputIntoGpupdateArguments()
        {
            Instruction instruction = InstructionFactory.GetInstructionByID(Instruction.RefreshMachinePolicyInstruction);
            ActionEventHandler handler = instruction.GetActionEventHandler();
            Assert.Equal(instruction.Title, handler.GetActionTitle(instruction.ID));

            JObject info = ApiSignature.CreateSignatureInfo(instruction, handler.GetSignature(instruction.ID));
            Assert.Equal(0, (int)info["example"]["wait"]);
            Assert.Equal("<<user input>>", (string)info["example"]["force"]);

            ActionConfig config = WriteInput(instruction.ID, new Dictionary<string, object> { { "force", true }, { "wait", 60 } });
            Assert.Equal("/target:computer /force /wait:60", config.GetProperty("args"));
            Assert.Equal("/target:computer", WriteInput(instruction.ID, new Dictionary<string, object>()).GetProperty("args"));
        }

        private class ActionsChangedWhileListed : IListActionsBuilder
        {
            private readonly List<object> _names = new List<object> { "first" };
            public event EventHandler<InstructionEventArgs> InstructionChanged;
            public IEnumerable<object> ListAll()
            {
                var listed = _names.ToArray();
                if (_names.Count == 1)
                {
                    Thread.Sleep(2);
                    _names.Add("second");
                    InstructionChanged?.Invoke(this, new InstructionEventArgs("second"));
                    Thread.Sleep(2);
                }
                return listed;
            }
            public void Dispose() { }
        }

        [Fact]
        public void AnInstructionChangedWhileTheActionsAreListedIsInTheNextListing()
        {
            var cache = new CacheActionBuilder(new ActionsChangedWhileListed(), "test");
            try
            {
                Assert.Equal(new object[] { "first" }, cache.ListAll());
                Assert.Equal(new object[] { "first", "second" }, cache.ListAll());
            }
            finally
            {
                cache.Dispose();
            }
        }

        [Fact]
        public void StartProcessAsRunsAsTheCallersCredentialsOnlyWhenItGivesThem()
        {
            var creds = new CalnoRix.Credentials.sxCredentials { UserName = "ops", UserDomain = "LAB" };
            creds.SetPassword("pw");
            ActionEventHandler handler = InstructionFactory.GetInstructionByID(Instruction.StartProcessAsUser).GetActionEventHandler();
            var config = new ActionConfig(Instruction.StartProcessAsUser) { PropertyBag = handler.CreateDefaultActionPropertyBag() };
            handler.WriteInputParam(new UserInputEventArgs { Config = config, Credentials = creds, Parameters = new Dictionary<string, object> { { "cmd", "notepad.exe" } } });
            Assert.Equal("notepad.exe", config.GetProperty("cmd"));
            Assert.Equal(true, config.GetProperty("runAs"));
            Assert.Equal("LAB", config.GetProperty("userDomain"));
            Assert.Equal("pw", config.GetProperty("password"));

            Assert.Equal(false, WriteInput(Instruction.StartProcessAsUser, new Dictionary<string, object>()).GetProperty("runAs"));
        }
    }
}
