/*
 * Drives the shutdown commands through the static command mediator. A RequestShutdown publish
 * carries a CancelEventArgs whose Cancel flag the test reads as the answer, and the answer of the
 * RequestExitCommand handler the test subscribes decides that flag. ShutdownApplication disposes
 * the tree's parts and then runs its exit action. The finally block unsubscribes the handler and
 * calls ShutdownCompleted because the mediator is shared by every test in the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Intuit.Dalvevik.Quaroria.UseCase;
using Intuit.Dalvevik.Quaroria.UseCase.Startup;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.App.Tests
{
    public class ShutdownTests
    {
        private const string RequestShutdown = "Intuit.Dalvevik.Quaroria.UseCase.Commands.RequestShutdown";
        private const string ShutdownApplication = "Intuit.Dalvevik.Quaroria.UseCase.Commands.ShutdownApplication";

        private readonly List<string> myLog = new List<string>();

        /// <summary>
        /// Records its name in the shared log when disposed, so the log shows the order of release.
        /// </summary>
        private class Part : IDisposable
        {
            private readonly string myName;
            private readonly List<string> myLog;
            public Part(string name, List<string> log) { myName = name; myLog = log; }
            public void Dispose() { myLog.Add(myName); }
        }

        private bool Cancelled()
        {
            var request = new CancelEventArgs();
            UseCaseMeditor.CommandMediator.Publish(RequestShutdown, this, request);
            return request.Cancel;
        }

        [Fact]
        public void ShutdownAsksThePartsThenReleasesThemOnceAndEndsTheProgram()
        {
            var lifeCycle = new LifeCycleUseCaseController();
            // The log expected below shows the parts disposed in the reverse of the order given,
            // then the exit action.
            lifeCycle.InitializeShutdownManager(new ShutdownTree(() => myLog.Add("exit"), new Part("home", myLog), new Part("return", myLog)));
            object exitAnswer = false;
            Func<object, EventArgs, object> requestExit = (s, e) => exitAnswer;
            UseCaseMeditor.CommandMediator.Subscribe(ShutdownTree.RequestExitCommand, requestExit);
            try
            {
                // While the exit handler answers false, the request is cancelled; once it answers
                // null, the request is let through.
                Assert.True(Cancelled());
                exitAnswer = null;
                Assert.False(Cancelled());

                UseCaseMeditor.CommandMediator.Publish(ShutdownApplication, this, EventArgs.Empty);
                // Publishing twice adds nothing more to the log, so each part and the exit action
                // run once.
                UseCaseMeditor.CommandMediator.Publish(ShutdownApplication, this, EventArgs.Empty);
                Assert.Equal(new[] { "return", "home", "exit" }, myLog);

                // Once shut down, a later request is always let through.
                exitAnswer = false;
                Assert.False(Cancelled());
            }
            finally
            {
                UseCaseMeditor.CommandMediator.Unsubscribe(ShutdownTree.RequestExitCommand, requestExit);
                lifeCycle.ShutdownCompleted();
            }
            // After ShutdownCompleted, with the handler gone, a request is still not cancelled.
            Assert.False(Cancelled());
        }
    }
}
