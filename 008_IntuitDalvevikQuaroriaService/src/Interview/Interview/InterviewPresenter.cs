using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Quaroria.Service.Fuego;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Interview
{
    ///<summary>
    /// How the EasyStep interview starts.
    ///</summary>
    public enum EasyStepMode
    {
        NORMAL_MODE,
        DIRECT_MODE,
        PATTERN_MODE,
    }

    ///<summary>
    /// Gives access to the controls of the interview screen.
    ///</summary>
    public interface IControlAccessor
    {
    }

    ///<summary>
    /// The interview as the screens it hosts see it.
    ///</summary>
    public interface IInterview
    {
        ///<summary>Ends the current user control with a result code (1004 back, 1008 continue).</summary>
        void SetUserControlResultCode(int resultCode);
    }
}

namespace Intuit.Dalvevik.Quaroria.Service.Interview.Interview
{
    ///<summary>
    /// Runs the EasyStep interview: its mode, the screens shown, and the switches to forms mode.
    ///</summary>
    public class InterviewPresenter : IInterview
    {
        private readonly List<string> myScreens = new List<string>();

        public event EventHandler SendKeywordSearchFeedback = delegate { };
        public event EventHandler ShowMoreInfoHelp = delegate { };
        public event EventHandler SwitchToInterview = delegate { };
        public event EventHandler GoToFormsMode = delegate { };
        public event EventHandler ContentChanged = delegate { };

        ///<summary>Gets or sets a value indicating whether keyword search is offered.</summary>
        public bool EnableSearch { get; set; }

        ///<summary>Gets or sets a value indicating whether screens show their debug information.</summary>
        public bool ShowDebugInfo { get; set; }

        ///<summary>Gets or sets a value indicating whether tooltips show debug information.</summary>
        public bool ShowDebugToolTipInfo { get; set; }

        ///<summary>Gets the mode the interview runs in.</summary>
        public EasyStepMode Mode { get; private set; }

        ///<summary>Gets a value indicating whether the interview runs.</summary>
        public bool IsRunning { get; private set; }

        ///<summary>Gets a value indicating whether the interview is suspended.</summary>
        public bool IsSuspended { get; private set; }

        ///<summary>Gets the screens shown, in order.</summary>
        public IList<string> Screens
        {
            get { return myScreens; }
        }

        ///<summary>Gets the screen the interview shows: the player's control of the topic played, null before one.</summary>
        public object Content { get; private set; }

        ///<summary>
        /// Gets or sets what builds the prior-year transfer, the user control a new return starts
        /// with (it ends through SetUserControlResultCode); the interview controller sets it.
        ///</summary>
        public Func<object> TransferUserControl { get; set; }

        public void StartEasyStep(EasyStepMode mode)
        {
            Mode = mode;
            IsRunning = true;
            IsSuspended = false;
            myScreens.Clear();
            SetContent(null);
            // A new return (one not read from a file) starts with the transfer.
            TaxReturnProject project = TaxDataModelService.Instance.ActiveTaxReturnProject;
            if (project != null && string.IsNullOrEmpty(project.PersistenceName))
            {
                ShowTransfer();
            }
        }

        public void SuspendEasyStep()
        {
            IsSuspended = IsRunning;
        }

        public void ResumeEasyStep()
        {
            IsSuspended = false;
        }

        public void ClearEasyStepInterface()
        {
            IsRunning = false;
            IsSuspended = false;
            myScreens.Clear();
            SetContent(null);
        }

        ///<summary>
        /// Plays a topic in the interview player (the registered IFuegoService) and shows the
        /// player's control until the topic ends; nothing is played while no player is registered.
        ///</summary>
        public void PlayTopic(string topic)
        {
            IFuegoService fuegoService = Ioc.TryResolve<IFuegoService>();
            if (fuegoService == null)
            {
                return;
            }

            fuegoService.TopicEnded -= FuegoService_TopicEnded;
            fuegoService.TopicEnded += FuegoService_TopicEnded;
            SetContent(fuegoService.Play(topic));
            Show(topic);
        }

        ///<summary>A topic ended in the player: the interview comes back to its topic list.</summary>
        private void FuegoService_TopicEnded(object sender, EventArgs e)
        {
            SetContent(null);
            ShowTopicList();
        }

        ///<summary>Leaves the interview for the forms.</summary>
        public void GoToForms()
        {
            GoToFormsMode(this, EventArgs.Empty);
        }

        public void ShowTopicList()
        {
            Show("TopicList");
        }

        public void ShowEFCustomerServiceMessage(bool fromMenu)
        {
            Show("EFCustomerServiceMessage");
        }

        public void ShowEFHistoryMessage()
        {
            Show("EFHistory");
        }

        public void ShowTestCreditCardTokenizer()
        {
            Show("TestCreditCardTokenizer");
        }

        ///<summary>
        /// Ends the user control shown: 1008 (continue) goes on to the topics, 1004 (back) shows
        /// it again from its first screen.
        ///</summary>
        public void SetUserControlResultCode(int resultCode)
        {
            if (resultCode == 1008)
            {
                SetContent(null);
                ShowTopicList();
            }
            else if (resultCode == 1004)
            {
                ShowTransfer();
            }
        }

        private void ShowTransfer()
        {
            if (TransferUserControl != null)
            {
                SetContent(TransferUserControl());
                Show("Transfer");
            }
        }

        private void SetContent(object content)
        {
            Content = content;
            ContentChanged(this, EventArgs.Empty);
        }

        private void Show(string screen)
        {
            myScreens.Add(screen);
            SwitchToInterview(this, EventArgs.Empty);
        }
    }

    ///<summary>
    /// The keywords searched in the interview.
    ///</summary>
    public class KeywordSearchPresenter
    {
        public void ClearKeywords()
        {
        }
    }

    ///<summary>
    /// The tabs of the interview screen.
    ///</summary>
    public class TabPresenter
    {
    }
}
