using System;
using System.ComponentModel;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.UseCase;

namespace Intuit.Dalvevik.Quaroria.App
{
    /// <summary>
    /// The root of the shutdown tree handed to LifeCycleUseCaseController.InitializeShutdownManager:
    /// it asks the parts whether the program may stop and, when told to stop, releases them and
    /// ends the program.
    /// </summary>
    public class ShutdownTree : IShutdownAware
    {
        public const string RequestExitCommand = "Intuit.Dalvevik.Quaroria.UseCase.Commands.RequestExit";

        private readonly Action myExit;
        private readonly IDisposable[] myParts;

        /// <param name="exit">Ends the program.</param>
        /// <param name="parts">Released, last first, before the program ends.</param>
        public ShutdownTree(Action exit, params IDisposable[] parts)
        {
            myExit = exit;
            myParts = parts ?? new IDisposable[0];
        }

        /// <summary>
        /// Asks the parts through the request exit command (the open return is closed there,
        /// with the save prompt); an answer of false keeps the program running.
        /// </summary>
        public bool CanShutdown()
        {
            object answer = UseCaseMeditor.CommandMediator.Publish(RequestExitCommand, this, new CancelEventArgs());
            return !(answer is bool) || (bool)answer;
        }

        public void Shutdown()
        {
            for (int i = myParts.Length - 1; i >= 0; i--)
            {
                if (myParts[i] != null)
                {
                    myParts[i].Dispose();
                }
            }
            if (myExit != null)
            {
                myExit();
            }
        }
    }
}
