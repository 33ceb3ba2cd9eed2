using System;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.UseCase.Tests
{
    public class UseCaseMeditorTests
    {
        [Fact]
        public void CommandPublishAnswersTheHandlersAnswerUntilUnsubscribed()
        {
            const string key = "Intuit.Dalvevik.Quaroria.UseCase.Tests.Ask";
            object seenSender = null;
            Func<object, EventArgs, object> handler = (sender, args) => { seenSender = sender; return "answered"; };
            UseCaseMeditor.CommandMediator.Subscribe(key, handler);
            try
            {
                Assert.Equal("answered", UseCaseMeditor.CommandMediator.Publish(key, this, EventArgs.Empty));
                Assert.Same(this, seenSender);
            }
            finally
            {
                UseCaseMeditor.CommandMediator.Unsubscribe(key, handler);
            }
            Assert.Null(UseCaseMeditor.CommandMediator.Publish(key, this, EventArgs.Empty));
        }
    }
}
