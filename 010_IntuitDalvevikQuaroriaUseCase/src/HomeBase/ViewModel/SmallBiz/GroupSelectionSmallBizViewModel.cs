using System;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Quaroria.Service.Import;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Properties;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    /// <summary>
    /// Start screen for business returns. It maps the chosen return type to a template, shows a
    /// recommended form set, and warns when nothing is selected.
    /// </summary>
    public class GroupSelectionSmallBizViewModel : TaxReturnManagerBaseViewModel
    {
        private RelayCommand myNavigateFromGroupSelectView;
        private RelayCommand myNavigateToGuideMeView;
        private RelayCommand myNavigateFromGuideMeView;
        
        private string myGroupSelectionWarningMessage;
        private bool myShowGroupSelectionWarningVisibility;

        private string myRecommendedFormsetText;
        private bool myRecommendedFormsetVisibility;

        private ReturnType myReturnType;
        private Boolean mySmallBusinessReturnSelection;

        private RelayCommand myNavigateToPreviousViewCommand;

        /// <summary>
        /// Both 1065 variants share one template. Unlisted types, such as NO_SELECTION or Schedule
        /// C, also fall back to the 1065 template, so callers screen those out first.
        /// </summary>
        private string getTemplateId(ReturnType returnType)
        {
            switch (returnType)
            {
                case ReturnType.FORM_1041:
                    return TemplateIdConfig.TemplateId1041;
                case ReturnType.FORM_1065PT:
                case ReturnType.FORM_1065LLC:
                    return TemplateIdConfig.TemplateId1065;
                case ReturnType.FORM_1120:
                    return TemplateIdConfig.TemplateId1120;
                case ReturnType.FORM_1120S:
                    return TemplateIdConfig.TemplateId1120S;
                default:
                    return TemplateIdConfig.TemplateId1065;
            }
        }


        #region ExecuteNavigateFromStartJourney
        public ICommand NavigateFromGroupSelectView
        {
            get
            {
                if (myNavigateFromGroupSelectView == null)
                {
                    myNavigateFromGroupSelectView = new RelayCommand(() => ExecuteNavigateFromGroupSelectView());
                }
                return myNavigateFromGroupSelectView;
            }
        }

        private void ExecuteNavigateFromGroupSelectView()
        {
            Logger.Instance().Trace("ExecuteNavigateFromGroupSelectView");
            // With no selection the warning is set as a bound message and also shown as an alert;
            // navigation does not happen.
            if (ReturnType.NO_SELECTION == myReturnType)
            {
                GroupSelectionWarningMessage = Properties.Resources.GroupSelectionWarning;
                ReportError(GroupSelectionWarningMessage);
            }
            else
            {
                if (ReturnType.FORM_SCHEDULE_C == myReturnType)
                {
                    ActivateTRMViewEventArgs trmEventArgs = new ActivateTRMViewEventArgs(TRMView.ScheduleC);
                    ActivateTRMView(this, trmEventArgs);
                }
                else
                {
                    string templateId = getTemplateId(myReturnType);
                    IImportService importService = Ioc.TryResolve<IImportService>();

                    // When business info is being imported, a metric records the imported tax form
                    // next to the template the user chose.
                    if (importService != null && importService.LeadByQBContext.ImportBizInfoFromQB && importService.LeadByQBContext.SelectedCompanyInfo != null)
                    {
                        var data = new System.Collections.Generic.Dictionary<string, string>();
                        data["BusinessTypeImportedFromQB"] = importService.LeadByQBContext.SelectedCompanyInfo.TaxForm;
                        data["BusinessTypeSelectedByUser"] = templateId;
                        MetricsAggregatorEventArgs evt = new MetricsAggregatorEventArgs("LBQ.EntityOverride", data);
                        UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, evt);
                    }
                    // The import context is only cleared when import is off, so an active import
                    // keeps its context for the new return.
                    if (importService != null && !importService.LeadByQBContext.ImportBizInfoFromQB)
                    {
                        // reset importService to avoid shortcut for entity type and name
                        importService.LeadByQBContext.Reset();
                    }
                    NewTaxReturnEventArgs e = new NewTaxReturnEventArgs(templateId, TaxReturnMode.New);
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.NewTaxReturn", this, e);
                }
            }
        }
        #endregion

        #region ExecuteNavigateToGuideMeView
        public ICommand NavigateToGuideMeView
        {
            get
            {
                if (myNavigateToGuideMeView == null)
                {
                    myNavigateToGuideMeView = new RelayCommand(() => ExecuteNavigateToGuideMeView());
                }
                return myNavigateToGuideMeView;
            }
        }

        private void ExecuteNavigateToGuideMeView()
        {
            Logger.Instance().Trace("NavigateToGuideMeView");
            ActivateTRMViewEventArgs trmEventArgs = new ActivateTRMViewEventArgs(TRMView.GuideMe);
            ActivateTRMView(this, trmEventArgs);
        }
        #endregion

        public ICommand NavigateFromGuideMeView
        {
            get
            {
                if (myNavigateFromGuideMeView == null)
                {
                    // Guide-me flow continues through the same handler as the group selection
                    // screen, so the same validation applies.
                    myNavigateFromGuideMeView = new RelayCommand(() => ExecuteNavigateFromGroupSelectView());
                }
                return myNavigateFromGuideMeView;
            }
        }

        private void SetRecommendedFormsetText(ReturnType returnType)
        {
            Logger.Instance().Trace(String.Format("ExecuteSelectBusinessTypeCommand command handler. Param: {0}", returnType));

            switch (returnType)
            {
                case ReturnType.FORM_1065LLC:
                    RecommendedFormsetText = ("Form 1065, Partnership");
                    break;
                case ReturnType.FORM_1065PT:
                    RecommendedFormsetText = ("Form 1065, Partnership");
                    break;
                case ReturnType.FORM_1120S:
                    RecommendedFormsetText = ("Form 1120-S, S-Corporation");
                    break;
                case ReturnType.FORM_1120:
                    RecommendedFormsetText = ("Form 1120, Corporation");
                    break;
                case ReturnType.FORM_1041:
                    RecommendedFormsetText = ("Form 1041, Estate/Trust");
                    break;
                default:
                    RecommendedFormsetText = (string.Empty);
                    break;
            }
        }

        public string GroupSelectionWarningMessage
        {
            get { return myGroupSelectionWarningMessage; }
            set
            {
                myGroupSelectionWarningMessage = value;
                OnPropertyChanged("GroupSelectionWarningMessage");
                // A null or empty message collapses the warning area, which is how setting a new
                // return type hides a stale warning.
                ShowGroupSelectionWarningVisibility = !string.IsNullOrEmpty(myGroupSelectionWarningMessage);
            }
        }

        public bool ShowGroupSelectionWarningVisibility
        {
            get { return myShowGroupSelectionWarningVisibility; }
            set
            {
                myShowGroupSelectionWarningVisibility = value;
                OnPropertyChanged("ShowGroupSelectionWarningVisibility");
            }
        }

        public string RecommendedFormsetText
        {
            get { return myRecommendedFormsetText; }
            set
            {
                myRecommendedFormsetText = value;
                OnPropertyChanged("RecommendedFormsetText");
                // Only an exact empty string collapses the label; a null value would leave it
                // visible. SetRecommendedFormsetText always assigns a non-null string.
                RecommendedFormsetVisibility = RecommendedFormsetText != string.Empty;
            }
        }

        public bool RecommendedFormsetVisibility
        {
            get { return myRecommendedFormsetVisibility; }
            set
            {
                myRecommendedFormsetVisibility = value;
                OnPropertyChanged("RecommendedFormsetVisibility");
            }
        }

        public ReturnType ReturnTypeSelection
        {
            get { return myReturnType; }
            set 
            {
                // Picking 1041 clears the small-business flag. Setting that flag to true resets
                // the return type to NO_SELECTION, so the two values keep each other consistent.
                if (value == ReturnType.FORM_1041)
                {
                    SmallBusinessReturnSelection = false;
                }
                myReturnType = value;
                // let the flat data bind to the update
                OnPropertyChanged("ReturnTypeSelection");
                SetRecommendedFormsetText(myReturnType);
                GroupSelectionWarningMessage = string.Empty;
            }
        }

        public Boolean SmallBusinessReturnSelection
        {
            get { return mySmallBusinessReturnSelection; }
            set
            {
                mySmallBusinessReturnSelection = value;
                // This goes through the property setter, so the recommended text and the warning
                // are cleared as well. Setting the flag to false leaves the return type unchanged.
                if (value) 
                {
                    ReturnTypeSelection = ReturnType.NO_SELECTION;
                }
                OnPropertyChanged("SmallBusinessReturnSelection");
            }
        }

        public ICommand NavigateToPreviousView
        {
            get
            {
                if (myNavigateToPreviousViewCommand == null)
                {
                    myNavigateToPreviousViewCommand = new RelayCommand(() => ExecuteNavigateToPreviousView());
                }
                return myNavigateToPreviousViewCommand;
            }
        }

        private void ExecuteNavigateToPreviousView()
        {
            Logger.Instance().Trace("ExecuteNavigateToPreviousView");
            ActivateTRMViewEventArgs trmEventArgs = new ActivateTRMViewEventArgs(TRMView.PopToPreviousView);
            ActivateTRMView(this, trmEventArgs);
        }

        private static void ReportError(string errorMsg)
        {
            AlertEventArgs e = new AlertEventArgs(errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.AlertPrompt", null, e);
        }
    }
}
