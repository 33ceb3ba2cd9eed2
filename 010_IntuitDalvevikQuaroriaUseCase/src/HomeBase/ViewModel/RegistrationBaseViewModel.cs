/*
 * Collects a person's registration details and survey answers, then submits them through a
 * RegistrationPresenter on a worker thread while a wait dialog is open. The constructor builds
 * empty personal data, the state list, and survey items from questions the presenter reads.
 * SubmitRegistrationCommand runs doMySubmit, which validates and may prompt through AlertPrompt
 * commands. It then copies the fields into the presenter's RegUserData, shows the dialog and
 * starts the thread. The presenter calls IsReadyToChangeView, which records the outcome and, on
 * the UI dispatcher, closes the dialog and raises RegistrationDone; cancelling the dialog takes
 * the same path. CanSubmit blocks a second submit while this runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Intuit.Dalvevik.Quaroria.Service.Community;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.Registration;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Properties;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.WinForm;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel
{
    public class RegistrationBaseViewModel : HomeBaseCommonViewModel
    {
        /// <summary>
        /// Assigned in ShowWaitDialog and closed in IsReadyToChangeView on the UI dispatcher.
        /// </summary>
        private RegistrationWaitDialog myWaitDialog = null;
        private RelayCommand mySubmitRegistrationCommand;
        private delegate void IsReadyToChangeViewCallback(bool successFlag, bool errorFlag);
        /// <summary>
        /// Holds the RegUserData that the constructor reads survey questions from and that
        /// StoreRegData fills before Submit reads it; internal so subclasses in the assembly can
        /// reach it.
        /// </summary>
        internal RegistrationPresenter mRegPresenter = new RegistrationPresenter();
        /// <summary>
        /// Initialised with an empty delegate so raising the event needs no null check, even when
        /// nothing has subscribed.
        /// </summary>
        public event System.EventHandler RegistrationDone = delegate { };

        /// <summary>
        /// Starts true so the command is enabled at first; doMySubmit clears it and sets it back
        /// only on the paths that return the user to editing.
        /// </summary>
        private bool myCanSubmit = true;

        public RegistrationBaseViewModel(IUserControlNavigation navigation)            
        {
            RegPersonalData = new RegistrationPersonalData();
            StateData = LoadStateData();

            // Must run before LoadSurveyItems, which iterates the MySurveyQuestions this call
            // fills; the argument tells it whether the entitlement is a trial.
            mRegPresenter.RegUserData.ReadSurvey(EntitlementService.Instance.IsTrial());
            SurveyItems = LoadSurveyItems();

            // The tag is forwarded only when navigation is given, its tag is non-empty, and a
            // community service is registered; TryResolve returning null skips it.
            if (null != navigation && !string.IsNullOrEmpty(navigation.LiveCommunityTag))
            {
                var liveCommunityService = Ioc.TryResolve<ICommunityService>();
                if (liveCommunityService != null)
                    liveCommunityService.Tags = navigation.LiveCommunityTag;                
            }
            
        }

        #region Data Binding Properties
        public RegistrationPersonalData RegPersonalData { get; set;}
        public ObservableCollection<SimpleNameValue> StateData { get; set; }
        public ObservableCollection<SurveyItem> SurveyItems { get; set; }
        public bool CanSubmit
        {
            get { return myCanSubmit; }
            set 
            {
                myCanSubmit = value;
                OnPropertyChanged("CanSubmit");
            }
        }
        #endregion
    
        #region ViewModel Methods

        /// <summary>
        /// Builds one SurveyItem per question, in question order. Each answer list starts with a
        /// "Select One" entry whose value is empty, followed by one entry per answer pair, showing
        /// the pair's value and storing its key. For example, a question with two answers gets
        /// three entries. StoreRegData reads the first three items by position, so this order
        /// matters.
        /// </summary>
        private ObservableCollection<SurveyItem> LoadSurveyItems()
        {
            ObservableCollection<SurveyItem> surveyItems = new ObservableCollection<SurveyItem>();
            SurveyItem surveyItem;
            foreach(Question q in mRegPresenter.RegUserData.MySurveyQuestions.Questions)
            {
                surveyItem = new SurveyItem();
                surveyItem.Question = q.MyQuestion;
                surveyItem.QuestionID = q.MyQuestionId;
                surveyItem.Answers = new ObservableCollection<SimpleNameValue>();
                surveyItem.Answers.Add(new SimpleNameValue{ Name = "Select One", Value = "" });
                foreach (KeyValuePair<string, string> pair in q.Answers)
                {
                    surveyItem.Answers.Add(new SimpleNameValue { Name = pair.Value, Value = pair.Key });
                }
                surveyItems.Add(surveyItem);
            }

            return surveyItems;
        }

        /// <summary>
        /// Builds a new list on each call. The "Choose..." entry and both dashed separator entries
        /// have an empty Value, so selecting any of them stores an empty state. The real codes are
        /// split into three groups by the separators.
        /// </summary>
        public ObservableCollection<SimpleNameValue> LoadStateData()
        {
            return new ObservableCollection<SimpleNameValue> {    
                new SimpleNameValue{Name="Choose...", Value=""}, 
                new SimpleNameValue{Name="AK", Value="AK"},
                new SimpleNameValue{Name="AL", Value="AL"},
                new SimpleNameValue{Name="AR", Value="AR"},
                new SimpleNameValue{Name="AZ", Value="AZ"},
                new SimpleNameValue{Name="CA", Value="CA"},
                new SimpleNameValue{Name="CO", Value="CO"},
                new SimpleNameValue{Name="CT", Value="CT"},
                new SimpleNameValue{Name="DC", Value="DC"},
                new SimpleNameValue{Name="DE", Value="DE"},
                new SimpleNameValue{Name="FL", Value="FL"},
                new SimpleNameValue{Name="GA", Value="GA"},
                new SimpleNameValue{Name="HI", Value="HI"},
                new SimpleNameValue{Name="IA", Value="IA"},
                new SimpleNameValue{Name="ID", Value="ID"},
                new SimpleNameValue{Name="IL", Value="IL"},
                new SimpleNameValue{Name="IN", Value="IN"},
                new SimpleNameValue{Name="KS", Value="KS"},
                new SimpleNameValue{Name="KY", Value="KY"},
                new SimpleNameValue{Name="LA", Value="LA"},
                new SimpleNameValue{Name="MA", Value="MA"},
                new SimpleNameValue{Name="MD", Value="MD"},
                new SimpleNameValue{Name="ME", Value="ME"},
                new SimpleNameValue{Name="MI", Value="MI"},
                new SimpleNameValue{Name="MN", Value="MN"},
                new SimpleNameValue{Name="MO", Value="MO"},
                new SimpleNameValue{Name="MS", Value="MS"},
                new SimpleNameValue{Name="MT", Value="MT"},
                new SimpleNameValue{Name="NC", Value="NC"},
                new SimpleNameValue{Name="ND", Value="ND"},
                new SimpleNameValue{Name="NE", Value="NE"},
                new SimpleNameValue{Name="NH", Value="NH"},
                new SimpleNameValue{Name="NJ", Value="NJ"},
                new SimpleNameValue{Name="NM", Value="NM"},
                new SimpleNameValue{Name="NV", Value="NV"},
                new SimpleNameValue{Name="NY", Value="NY"},
                new SimpleNameValue{Name="OH", Value="OH"},
                new SimpleNameValue{Name="OK", Value="OK"},
                new SimpleNameValue{Name="OR", Value="OR"},
                new SimpleNameValue{Name="PA", Value="PA"},
                new SimpleNameValue{Name="RI", Value="RI"},
                new SimpleNameValue{Name="SC", Value="SC"},
                new SimpleNameValue{Name="SD", Value="SD"},
                new SimpleNameValue{Name="TN", Value="TN"},
                new SimpleNameValue{Name="TX", Value="TX"},
                new SimpleNameValue{Name="UT", Value="UT"},
                new SimpleNameValue{Name="VA", Value="VA"},
                new SimpleNameValue{Name="VT", Value="VT"},
                new SimpleNameValue{Name="WA", Value="WA"},
                new SimpleNameValue{Name="WI", Value="WI"},
                new SimpleNameValue{Name="WV", Value="WV"},
                new SimpleNameValue{Name="WY", Value="WY"},
                new SimpleNameValue{Name="------------", Value=""},
                new SimpleNameValue{Name="AA", Value="AA"},
                new SimpleNameValue{Name="AE", Value="AE"},
                new SimpleNameValue{Name="AP", Value="AP"},
                new SimpleNameValue{Name="------------", Value=""},
                new SimpleNameValue{Name="AS", Value="AS"},
                new SimpleNameValue{Name="FM", Value="FM"},
                new SimpleNameValue{Name="GU", Value="GU"},
                new SimpleNameValue{Name="MH", Value="MH"},
                new SimpleNameValue{Name="MP", Value="MP"},
                new SimpleNameValue{Name="PR", Value="PR"}, 
                new SimpleNameValue{Name="PW", Value="PW"}, 
                new SimpleNameValue{Name="VI", Value="VI"} 
            };
        }

        public ICommand SubmitRegistrationCommand
        {
            get
            {
                if (mySubmitRegistrationCommand == null)
                {
                    // Created once and cached; its can-execute check reads CanSubmit, so the
                    // command is off while a submit is in progress.
                    mySubmitRegistrationCommand = new RelayCommand(() => ExecuteSubmitRegistration(), () => CanExecuteSubmitRegistration);
                }
                return mySubmitRegistrationCommand;
            }
        }

        private bool CanExecuteSubmitRegistration
        {
            get { return CanSubmit; }
        }

        /// <summary>
        /// Calling this directly skips the CanSubmit check that the command applies.
        /// </summary>
        public void ExecuteSubmitRegistration()
        {
            Logger.Instance().Trace("ExecuteSubmitRegistration:");
            doMySubmit();
        }

        /// <summary>
        /// Virtual so subclasses can add or change the fields copied. Survey answers go to
        /// Question1Value through Question3Value by position, and each is written only if that item
        /// exists and has a selected answer; otherwise the earlier value stays. For example, with
        /// two survey items Question3Value is not touched. Picking "Select One" stores an empty
        /// string.
        /// </summary>
        internal virtual void StoreRegData()
        {
            mRegPresenter.RegUserData.FirstNameValue = RegPersonalData.FirstName;
            mRegPresenter.RegUserData.MiddleInitialValue = RegPersonalData.MiddleInitial;
            mRegPresenter.RegUserData.LastNameValue = RegPersonalData.LastName;
            mRegPresenter.RegUserData.Address1Value = RegPersonalData.Address1;
            mRegPresenter.RegUserData.Address2Value = RegPersonalData.Address2;
            mRegPresenter.RegUserData.CityValue = RegPersonalData.City;
            mRegPresenter.RegUserData.StateValue = RegPersonalData.State;
            mRegPresenter.RegUserData.ZipCodeValue = RegPersonalData.ZipCode;
            mRegPresenter.RegUserData.EmailAddressValue = RegPersonalData.Email;
            mRegPresenter.RegUserData.DayPhoneNumberValue = RegPersonalData.DayPhoneNumber;
            
            if (SurveyItems.Count > 0 && SurveyItems[0] != null && SurveyItems[0].SelectedAnswer != null)
                mRegPresenter.RegUserData.Question1Value = SurveyItems[0].SelectedAnswer.Value as string;
            if (SurveyItems.Count > 1 && SurveyItems[1] != null && SurveyItems[1].SelectedAnswer != null)
                mRegPresenter.RegUserData.Question2Value = SurveyItems[1].SelectedAnswer.Value as string;
            if (SurveyItems.Count > 2 && SurveyItems[2] != null && SurveyItems[2].SelectedAnswer != null)
                mRegPresenter.RegUserData.Question3Value = SurveyItems[2].SelectedAnswer.Value as string;
        }

        // Show the Wait Dialog. Note that the wait dialog is shown from the main UI thread.
        internal void ShowWaitDialog()
        {
            // doMySubmit calls this before starting the submit thread, so myWaitDialog is set
            // before any callback tries to close it.
            myWaitDialog = new RegistrationWaitDialog();
            // Wires the dialog's cancel button to RegistrationCancelButtonHandler, which aborts
            // and ends the flow.
            myWaitDialog.RegistrationCancelButton += RegistrationCancelButtonHandler;
            myWaitDialog.Show();
        }

        /// <summary>
        /// Runs on the UI thread, and the prompts it publishes come back with a result. Invalid
        /// data gets an email-format alert. Missing required info either forces registration or
        /// asks whether to continue. Otherwise it stores the data, opens the dialog and submits on
        /// a new thread.
        /// </summary>
        internal void doMySubmit()
        {
            bool allowContinue = true;
            // Disabled first, so a second click cannot start another submit while prompts or the
            // thread are pending.
            CanSubmit = false;
            if (RegPersonalData.HasValidData())
            {
                if (!RegPersonalData.HasMinimumInfo())
                {
                    // At least one of the required fields is missing. Warn the user.
                    // A required field is missing, so give the user a chance to enter fields
                    // before continuing, which effectively postpones the submit() call.
                    allowContinue = false;

                    // Allow registration required edition to skip
                    IBaseConfiguration entitledCfgReader = ConfigManager.GetConfiguration(ConfigConst.ProductAttributes);
                    // The product attribute defaults to false when it is not configured.
                    bool skipRegistrationIfPrepFree = entitledCfgReader.GetBoolean("Attributes.ReportFreePrintPreps", false);
                    // When the entitled edition matches this edition constant and the flag is set,
                    // the user cannot skip. A forced-registration alert is shown and control goes
                    // back to editing.
                    if (EntitlementService.Instance.EntitledEdition.CompareTo(VariantConst.EditionNames.DesktopTurboTax) == 0)
                    {
                        if (skipRegistrationIfPrepFree)
                        {
                            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, new AlertEventArgs(Properties.Resources.RegistrationForced, MessageBoxButtons.OK, MessageBoxIcon.Hand));
                            CanSubmit = true;
                            return;
                        }

                    }


                    // A No answer returns to editing. Yes, or a null result when no AlertEventArgs
                    // comes back, continues the submit.
                    var rstVal = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, new AlertEventArgs(Properties.Resources.RegistrationReminder, MessageBoxButtons.YesNo, MessageBoxIcon.Question)) as AlertEventArgs;
                    if (rstVal != null && DialogResult.No == rstVal.Result)
                    {
                        CanSubmit = true;
                        return;
                    }

                    allowContinue = true;
                }
                if (allowContinue)
                {
                    // The data is stored before the thread starts, so Submit sees complete data.
                    // The dialog is shown first so the callback has something to close.
                    StoreRegData();
                    ShowWaitDialog();

                    // We use a separate thread context here so that the main UI thread doesn't block while waiting for the submit response.
                    // The main UI thread is still responsible for displaying the modal wait dialog.
                    System.Threading.Thread submitThread = new System.Threading.Thread(new System.Threading.ThreadStart(this._doMySubmit));
                    if (submitThread != null)
                    {
                        submitThread.Start();
                    }
                    else
                    {
                        Logger.Instance().Error("RegistrationIndividualUserControl::ContinueButton_Click(), submitThread is null");
                    }
                }
                else
                {
                    // Registration canceled
                    IsReadyToChangeView(false, false);
                }
            }
            else
            {
                // CanSubmit comes back only when the alert returns OK; with a null or other result
                // it stays false.
                var rstVal = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", this, new AlertEventArgs(Properties.Resources.RegistrationEmailFormat, MessageBoxButtons.OK, MessageBoxIcon.Hand)) as AlertEventArgs;
                if (rstVal != null && DialogResult.OK == rstVal.Result)
                {
                    CanSubmit = true;
                }
            }
        }

        private void _doMySubmit()
        {
            // Runs on the worker thread and passes IsReadyToChangeView as the callback, along with
            // the presenter's own RegUserData.
            mRegPresenter.Submit(IsReadyToChangeView, mRegPresenter.RegUserData);
        }

        /// <summary>
        /// Called by the presenter from the worker thread, and directly from the cancel handler on
        /// the UI thread. The success flag is stored on the calling thread. Closing the dialog and
        /// raising the event are queued to the UI dispatcher with BeginInvoke. With no current
        /// Application or dispatcher, neither happens.
        /// </summary>
        public void IsReadyToChangeView(bool successFlag, bool errorFlag)
        {
            if (mRegPresenter != null)
            {
                mRegPresenter.SetRegistrationSuccessfulFlag(successFlag);
            }
            if ((null != Application.Current) && (null != Application.Current.Dispatcher))
            {
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (myWaitDialog != null) myWaitDialog.Close();

                    // Subscribers get null event args; the outcome is not carried by the event but
                    // was stored on the presenter above.
                    RegistrationDone(this, null);

                }), null);
            }
        }

        internal void RegistrationCancelButtonHandler(object sender, EventArgs args)
        {
            // Tells the presenter to abort the in-flight submit's callback, then reports failure
            // so the dialog closes and RegistrationDone is raised.
            mRegPresenter.SetSubmitToAbortCallback(true);
            IsReadyToChangeView(false, false);
        }
        #endregion        
    }
}
