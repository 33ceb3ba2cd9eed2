/*
 * Defines fixed command-name strings, a shared command mediator and an event-argument type that
 * carries an error message window. The mediator property creates a LocalCommandMediator the first
 * time it is read and hands that same instance to every later caller. The event-argument object
 * holds one message window, set through its constructor and replaceable through its property.
 */
using System;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;
using Intuit.Tax.Installers.Mediator;

namespace Intuit.Tax.Installers.Setup {
    internal class ApplicationUtilsCommands
    {
        /// <summary>
        /// Each constant is a fully qualified string, so each command name is distinct from the
        /// others and from names built under other namespaces.
        /// </summary>
        public const string GetCommandLine = "Intuit.Tax.Installers.Setup.ApplicationUtils.GetCommandLine";
        public const string GetExecutablePath = "Intuit.Tax.Installers.Setup.ApplicationUtils.GetExecutablePath";
        public const string GetErrorWindowDialog = "Intuit.Tax.Installers.Setup.ApplicationUtils.GetErrorWindowDialog";
    }

    public static class ApplicationUtilsMediator
    {
        private static Intuit.Tax.Installers.Mediator.ICommandMediator myCommandMediator;
        public static Intuit.Tax.Installers.Mediator.ICommandMediator CommandMediator
        {
            get
            {
                // The instance is created on the first read and kept in the static field, so every
                // later read returns that same object. There is no setter, so callers cannot
                // substitute another mediator through this property.
                if (myCommandMediator == null)
                {
                    myCommandMediator = new Intuit.Tax.Installers.Mediator.LocalCommandMediator();
                }
                return myCommandMediator;
            }
        }
    }



    internal class WindowDialogEventArgs : EventArgs
    {
        private Intuit.Tax.Installers.Setup.ClickForSolutionErrorMessageBox MyMessageWindow;
        public Intuit.Tax.Installers.Setup.ClickForSolutionErrorMessageBox MessageWindow
        {
            get { return MyMessageWindow; }
            set { MyMessageWindow = value; }
        }

        /// <summary>
        /// The constructor only stores the window reference; the property setter can replace it
        /// afterwards.
        /// </summary>
        public WindowDialogEventArgs(Intuit.Tax.Installers.Setup.ClickForSolutionErrorMessageBox InputMessageWindow)
        {
            MyMessageWindow = InputMessageWindow;
        }
    }
}
