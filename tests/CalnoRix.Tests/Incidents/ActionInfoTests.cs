using System.Collections.Generic;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using Xunit;

namespace CalnoRix.Tests.Incidents
{
    public class ActionInfoTests
    {
        [Fact]
        public void AMailActionTakesItsRecipientsSubjectAndMessageFromItsSerializedParameters()
        {
            var action = new ActionInfo();
            action.SerializeParameters(new Dictionary<string, string> { { "EmailTo", "u1;u2" }, { "Subject", "Down" }, { "Message", "Machine down" }, { "ReplyTo", "ops@mail.example" } });

            ActionParams mail = action.GetActiontParamsForMail();

            Assert.Equal("u1;u2", mail.userIDs);
            Assert.Equal("Down", mail.subject);
            Assert.Equal("Machine down", mail.body);
            Assert.Equal("ops@mail.example", mail.replyTo);
            Assert.Null(mail.bccAddresses);
            Assert.Null(mail.sender);
        }

        [Fact]
        public void AnXmlParameterTextThatIsNotWellFormedGivesNoMailSettings()
        {
            var action = new ActionInfo { ActionParameter = "<Params><User_IDs>" };

            Assert.Null(action.GetActiontParamsForMail());
        }
    }
}
