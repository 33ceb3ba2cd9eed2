/*
 * Builds the WPF views of the forms screens: a form copy, the list of open forms, the form errors
 * panel, and several dialogs. WpfFormView asks a render model for its field keys and makes one
 * text box per key, filled from TaxDataModelService; it writes a box's text back when the box
 * loses focus. Navigation, itemization, error and close requests are raised as events for a host,
 * and command keys arrive through CanExecute and Execute. OpenFormsView lists copies; on an add
 * request it opens AddFormNavigationWindow through the command mediator, then refreshes and shows
 * the new copy once it is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Quaroria.Kernel;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Forms.RenderModel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.Wpf;

namespace Intuit.Dalvevik.Quaroria.Service.Forms.Forms.WPF
{
    ///<summary>
    /// The commands of a form view.
    ///</summary>
    public class FormCommandsViewModel
    {
        public bool AllowItemization { get; set; } = true;

        public ICommand EstimateCommand { get; set; }

        /// <summary>
        /// WpfFormView gives this an empty ContextMenu when it builds its commands.
        /// </summary>
        public ContextMenu ItemizationContextMenu { get; set; }
    }

    ///<summary>
    /// The display options of a form view.
    ///</summary>
    public class FormViewModel
    {
        public bool UseDefaultZoom { get; set; }
    }

    ///<summary>
    /// A form copy: one row per field, label and value; a changed value goes to the engine.
    ///</summary>
    public class WpfFormView : UserControl, IDisposable, ICommandTarget
    {
        /// <summary>
        /// The copy address ("group/form/number") that names this copy in every event the view
        /// raises.
        /// </summary>
        private readonly string myFormAddress;
        private readonly IFormRenderModel myRenderModel;
        /// <summary>
        /// Holds one DockPanel row per field: a label, then that field's box.
        /// </summary>
        private readonly StackPanel myFields = new StackPanel();
        private readonly DockPanel myBottomBar = new DockPanel();
        /// <summary>
        /// Parallel to the render model's field list, so a box's position is the field index that
        /// ActiveField and the events carry.
        /// </summary>
        private readonly List<TextBox> myBoxes = new List<TextBox>();

        public WpfFormView(string formAddress, int fieldIndex, int elementIndex, IFormRenderModel renderModel, IFormInteractionModel interactionModel, string displayName)
        {
            FormModel model = new FormModel();
            myFormAddress = formAddress;
            // A single FormModel fills in whichever of the two models the caller leaves null,
            // since it implements both interfaces.
            myRenderModel = renderModel ?? model;
            InteractionModel = interactionModel ?? model;
            FormCommandsVM = new FormCommandsViewModel { ItemizationContextMenu = new ContextMenu() };
            // The lambda reads ActiveField when the command runs, not when it is built, so it
            // itemizes the field focused last; ElementIndex is always 0.
            FormCommandsVM.EstimateCommand = new RelayCommand(() => RequestDisplayItemization(this, new ItemizationDisplayEventArgs { FormAddress = myFormAddress, FieldIndex = ActiveField, ElementIndex = 0 }));
            ViewModel = new FormViewModel();
            DockPanel root = new DockPanel();
            Button errors = new Button { Content = "Next error" };
            errors.Click += (s, e) => RequestNextFormError(this, Args(ActiveField));
            myBottomBar.Children.Add(errors);
            // The bar is docked to the bottom and added first, so the ScrollViewer added after it
            // fills the rest of the DockPanel as its last child.
            DockPanel.SetDock(myBottomBar, Dock.Bottom);
            root.Children.Add(myBottomBar);
            root.Children.Add(new ScrollViewer { Content = myFields });
            Content = root;
            // Fill must run before the focus call, because SetActiveFieldElementFocus checks its
            // index against the boxes Fill creates.
            Fill();
            SetActiveFieldElementFocus(fieldIndex, elementIndex);
        }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscriber does not
        /// throw.
        /// </summary>
        public event EventHandler<FormsDisplayEventArgs> RequestDisplayForm = delegate { };
        public event EventHandler<ItemizationDisplayEventArgs> RequestDisplayItemization = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestNextFormError = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestPreviousFormError = delegate { };
        public event EventHandler<DisplayHelpEventArgs> RequestDisplayHelp = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestCloseForm = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestRemoveForm = delegate { };
        public event EventHandler RequestPrintForm = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestLinkForm = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestNextFormField = delegate { };

        public IFormInteractionModel InteractionModel { get; private set; }

        public FormCommandsViewModel FormCommandsVM { get; private set; }

        public FormViewModel ViewModel { get; private set; }

        public bool ShowAddressToolTips { get; set; }

        public bool SetFocusFirstTextBox { get; set; }

        public ContextMenu FieldContextMenu { get; set; }

        /// <summary>
        /// Collapsed both hides the bar and frees its space; the getter reports only whether the
        /// bar is exactly Visible.
        /// </summary>
        public bool ShowBottomBar
        {
            get { return myBottomBar.Visibility == Visibility.Visible; }
            set { myBottomBar.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        private int ActiveField { get; set; }

        public void SetActiveFieldElementFocus(int fieldIndex, int elementIndex)
        {
            // ActiveField is stored even when the index is out of range; only the focus call is
            // skipped in that case.
            ActiveField = fieldIndex;
            if (fieldIndex >= 0 && fieldIndex < myBoxes.Count)
            {
                myBoxes[fieldIndex].Focus();
            }
        }

        ///<summary>The command keys a form answers (by their last part).</summary>
        public bool CanExecute(string messageKey)
        {
            string command = Command(messageKey);
            // CalculatorPaste is allowed only while ActiveField indexes an existing box, which is
            // the box Execute's paste case writes to.
            return command == "CloseForm" || command == "RemoveForm" || command == "PrintForm" || command == "Itemize" || (command == "NextFormError" || command == "PreviousFormError")
                || (command == "CalculatorPaste" && ActiveField >= 0 && ActiveField < myBoxes.Count);
        }

        public bool CanExecute(string messageKey, EventArgs args)
        {
            return CanExecute(messageKey);
        }

        /// <summary>
        /// Returns true for any key, including one the switch does not match.
        /// </summary>
        public bool Execute(string messageKey, EventArgs args)
        {
            Execute(messageKey);
            return true;
        }

        public void Execute(string messageKey)
        {
            switch (Command(messageKey))
            {
                case "CloseForm":
                    RequestCloseForm(this, Args(ActiveField));
                    break;
                case "RemoveForm":
                    RequestRemoveForm(this, Args(ActiveField));
                    break;
                case "PrintForm":
                    RequestPrintForm(this, EventArgs.Empty);
                    break;
                case "Itemize":
                    // Itemize runs the same command as the estimate binding, so both paths raise
                    // RequestDisplayItemization with the active field.
                    FormCommandsVM.EstimateCommand.Execute(null);
                    break;
                case "NextFormError":
                    RequestNextFormError(this, Args(ActiveField));
                    break;
                case "PreviousFormError":
                    RequestPreviousFormError(this, Args(ActiveField));
                    break;
                case "CalculatorPaste":
                    // The forms controller has put the calculator's value on the clipboard.
                    myBoxes[ActiveField].Text = Clipboard.GetText();
                    // Writing Text does not store the value; the engine gets it from the LostFocus
                    // handler once focus later leaves the box.
                    myBoxes[ActiveField].Focus();
                    break;
            }
        }

        public void Dispose()
        {
            // Clears the view's own lists of boxes and rows.
            myBoxes.Clear();
            myFields.Children.Clear();
        }

        private static string Command(string messageKey)
        {
            // Keeps the part after the last dot: "A.Commands.NextFormError" gives "NextFormError",
            // and a key without dots comes back whole. A null key becomes "", which matches no
            // command.
            return (messageKey ?? string.Empty).Split('.').Last();
        }

        private FormsDisplayEventArgs Args(int field)
        {
            // The event always carries element 0, whatever element the field's key names.
            return new FormsDisplayEventArgs { FormCopyAddress = myFormAddress, FieldIndex = field, ElementIndex = 0 };
        }

        private void Fill()
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            // The engine keeps each copy's values under a copy key: "grp/W2/1" reads as "W2",
            // while "grp/W2/2" reads as "W2#1".
            string formId = FormModel.CopyKey(myFormAddress);
            IList<string> fields = myRenderModel.GetFields(myFormAddress);
            for (int i = 0; i < fields.Count; i++)
            {
                // A field key is "field:element": "Wages:2" gives field "Wages" and element 2, and
                // "Wages" alone gives element 0.
                string[] parts = fields[i].Split(':');
                // The loop variable is copied so that each GotFocus handler keeps its own row's
                // index; a handler capturing i directly would see its final value.
                int index = i;
                int element;
                // When the element text does not parse, TryParse sets element to 0.
                int.TryParse(parts.Length > 1 ? parts[1] : "0", out element);
                TextBox box = new TextBox { Text = service.GetFormFieldValue(formId, parts[0], element), MinWidth = 200 };
                box.GotFocus += (s, e) =>
                {
                    ActiveField = index;
                    FormsDisplayEventArgs args = Args(index);
                    // A blank box is reported as in error, which matches FormModel's rule that an
                    // empty field is an error field.
                    args.IsInError = string.IsNullOrWhiteSpace(box.Text);
                    RequestNextFormField(this, args);
                };
                // Writes the box's text back every time focus leaves the box, whether or not the
                // text changed.
                box.LostFocus += (s, e) => service.SetFormFieldValue(formId, parts[0], element, box.Text);
                myBoxes.Add(box);
                DockPanel row = new DockPanel();
                // ShowAddressToolTips is read only here, while the constructor builds the rows, so
                // setting it later does not relabel them. When it is set, the label shows the
                // whole key, element included.
                row.Children.Add(new TextBlock { Text = ShowAddressToolTips ? fields[i] : parts[0], Width = 150 });
                row.Children.Add(box);
                myFields.Children.Add(row);
            }
        }
    }

    ///<summary>
    /// The list of the forms of the return; a double-click shows one. Above it: add a form, show
    /// the form errors, and back to the interview.
    ///</summary>
    public class OpenFormsView : UserControl
    {
        public OpenFormsView()
        {
            ViewModel = new OpenFormsViewModel();
            DataContext = ViewModel;
            // Binds to the view model's Forms collection and shows each item's ShortName.
            ListBox list = new ListBox { DisplayMemberPath = "ShortName", ItemsSource = ViewModel.Forms };
            list.MouseDoubleClick += (s, e) =>
            {
                // SelectedItem is null when nothing is selected and the cast gives null for any
                // other type, so in both cases the double-click does nothing.
                ContainerCopy copy = list.SelectedItem as ContainerCopy;
                if (copy != null)
                {
                    ViewModel.RequestShowForm(copy.Address, copy.ShortName);
                }
            };
            StackPanel buttons = new StackPanel();
            Button add = new Button { Content = "Add a form" };
            add.Click += (s, e) => ViewModel.ShowAddFormDialog();
            Button errors = new Button { Content = "Form errors" };
            errors.Click += (s, e) => ViewModel.ToggleFormErrors();
            Button interview = new Button { Content = "Back to interview" };
            // Returning to the interview is a command key published on the event mediator; the
            // view holds no reference to the interview screen.
            interview.Click += (s, e) => ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Quaroria.UseCase.Commands.SwitchToInterview", this, EventArgs.Empty);
            buttons.Children.Add(add);
            buttons.Children.Add(errors);
            buttons.Children.Add(interview);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);
            panel.Children.Add(list);
            Content = panel;
            // Subscribed before ForceRefresh, so an add request raised during the first refresh is
            // still handled.
            ViewModel.AddFormRequested += (s, e) => AddForm();
            ViewModel.ForceRefresh();
        }

        ///<summary>Asks for a form id through the add-form dialog, then lists and shows the new copy.</summary>
        private void AddForm()
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            // Without an open return there is nothing to add a copy to, so no dialog opens.
            if (service.ActiveTaxReturnProject == null)
            {
                return;
            }

            AddFormNavigationWindow window = new AddFormNavigationWindow();
            // The dialog's view model needs this context before its Create can run, so it is set
            // here before the window is shown.
            window.ViewModel.ContainerCopyContext = new CreateContainerCopyContext(service.ActiveTaxReturnProject);
            window.ViewModel.ShowForm += (s, e) =>
            {
                // The list is refreshed first so the new copy is listed by the time it is shown.
                ViewModel.ForceRefresh();
                ViewModel.RequestShowForm(e.FormCopyAddress, e.DisplayName);
            };
            // The window is handed to the dialog prompt command wrapped in a WPF proxy, so whoever
            // handles that command decides how it is shown.
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Quaroria.Kernel.ServiceCommands.DialogPrompt", new WpfDialogPromptProxy(window), EventArgs.Empty);
        }

        public OpenFormsViewModel ViewModel { get; private set; }
    }

    ///<summary>
    /// The form errors panel.
    ///</summary>
    public class FormErrorView : UserControl
    {
        public FormErrorView(TaxForms taxForms)
        {
            ViewModel = new FormErrorViewModel();
            DataContext = ViewModel;
            Content = ErrorsPanel(ViewModel);
        }

        public FormErrorViewModel ViewModel { get; private set; }

        /// <summary>
        /// Shared by the panel view and the window, and each of them passes its own
        /// FormErrorViewModel.
        /// </summary>
        internal static UIElement ErrorsPanel(FormErrorViewModel model)
        {
            DockPanel panel = new DockPanel();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            Button previous = new Button { Content = "Previous error" };
            // Next(false) steps back and Next(true) steps forward through the errors.
            previous.Click += (s, e) => model.Next(false);
            Button next = new Button { Content = "Next error" };
            next.Click += (s, e) => model.Next(true);
            buttons.Children.Add(previous);
            buttons.Children.Add(next);
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);
            // Each listed error shows its CopyAddress.
            panel.Children.Add(new ListBox { DisplayMemberPath = "CopyAddress", ItemsSource = model.Errors });
            return panel;
        }
    }

    ///<summary>
    /// The form errors in a window of their own.
    ///</summary>
    public class FormErrorWindow : Window
    {
        public FormErrorWindow(TaxForms taxForms)
        {
            Title = "Form Errors";
            Width = 400;
            Height = 300;
            ViewModel = new FormErrorViewModel();
            DataContext = ViewModel;
            Content = FormErrorView.ErrorsPanel(ViewModel);
        }

        public FormErrorViewModel ViewModel { get; private set; }
    }

    ///<summary>
    /// The return's data as a list.
    ///</summary>
    public class TaxDataView : DialogWindow
    {
        public TaxDataView(ITaxDataService taxDataService)
            : base("My Tax Data")
        {
            // A null service gives an empty dictionary, so the list still has a source to bind to.
            ViewModel = new TaxDataViewModel { Data = taxDataService != null ? taxDataService.GetTaxData() : new Dictionary<string, string>() };
            ListView list = new ListView { ItemsSource = ViewModel.Data, Height = 300, Width = 400 };
            Body = list;
            // Here the handler closes the dialog itself after telling the view model to go back to
            // the interview.
            AddButton("Back to interview", null, (s, e) => { ViewModel.BackToInterview(); Close(); });
            AddButton("Close", false, null);
        }

        public TaxDataViewModel ViewModel { get; private set; }
    }

    ///<summary>
    /// Chooses the form to create.
    ///</summary>
    public class AddFormNavigationWindow : DialogWindow
    {
        public AddFormNavigationWindow()
            : base("Add a Form")
        {
            ViewModel = new AddFormNavigationViewModel();
            TextBox templateId = new TextBox { MinWidth = 200 };
            Body = Labeled("Form id:", templateId);
            // Create works with whatever ContainerCopyContext the caller set beforehand;
            // OpenFormsView.AddForm sets it before showing the window.
            AddButton("OK", true, (s, e) => ViewModel.Create(templateId.Text));
            AddButton("Cancel", false, null);
        }

        public AddFormNavigationViewModel ViewModel { get; private set; }
    }

    ///<summary>
    /// The supporting-details worksheet of a field.
    ///</summary>
    public class ItemizationWindow : DialogWindow
    {
        public ItemizationWindow(string formAddress, IFormInteractionModel interactionModel, ICommand estimateCommand)
            : base("Supporting Details")
        {
            ViewModel = new ItemizationViewModel { FormAddress = formAddress };
            // Body is the public ContentPanel border, so whoever opens the window puts the
            // worksheet into it.
            Body = ContentPanel;
            AddButton("Help", null, (s, e) => ViewModel.Help());
            AddButton("Print", null, (s, e) => ViewModel.Print());
            AddButton("Done", true, null);
        }

        public Border ContentPanel { get; } = new Border();

        public ItemizationViewModel ViewModel { get; private set; }
    }

    ///<summary>
    /// Opens any form of the catalogue by its id.
    ///</summary>
    public class OpenAnyFormWindow : DialogWindow
    {
        public OpenAnyFormWindow()
            : base("Open Form")
        {
            ViewModel = new AddFormNavigationViewModel();
            TextBox templateId = new TextBox { MinWidth = 200 };
            Body = Labeled("Form id:", templateId);
            AddButton("Open", true, (s, e) =>
            {
                ITaxDataModelService service = TaxDataModelService.Instance;
                // Unlike the add-form path, the context is built when Open is clicked, from
                // whichever return is active at that moment.
                ViewModel.ContainerCopyContext = new CreateContainerCopyContext(service.ActiveTaxReturnProject);
                ViewModel.Create(templateId.Text);
            });
            AddButton("Cancel", false, null);
        }

        public AddFormNavigationViewModel ViewModel { get; private set; }
    }

    ///<summary>
    /// The tax history: the prior-year values, or the history form itself.
    ///</summary>
    public class TaxHistoryView : DialogWindow
    {
        public TaxHistoryView(IDictionary<string, string> taxHistory, bool useLegacyTaxForm, WpfFormView taxHistoryForm)
            : base("Tax History")
        {
            // The history form is shown only when the legacy flag is set and a form is given;
            // otherwise the dictionary is listed. The cast gives both branches the common type
            // object.
            Body = useLegacyTaxForm && taxHistoryForm != null ? (object)taxHistoryForm : new ListView { ItemsSource = taxHistory, Height = 300, Width = 400 };
            AddButton("Close", true, null);
        }
    }

    ///<summary>
    /// The federal tax summary: the federal summary form's values.
    ///</summary>
    public class TaxSummaryView : DialogWindow
    {
        public TaxSummaryView()
            : base("Tax Summary")
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            // Keeps only the keys that start with the "FEFHDSUM:" prefix (ordinal comparison),
            // prefix included: "FEFHDSUM:Line1" stays, "W2:Wages" is dropped. Without an open
            // return the list is empty.
            IDictionary<string, string> values = service.ActiveTaxReturnProject != null
                ? service.GetFieldValues(new TaxReturnProjectContext(service.ActiveTaxReturnProject)).Where(v => v.Key.StartsWith("FEFHDSUM:", StringComparison.Ordinal)).ToDictionary(v => v.Key, v => v.Value)
                : new Dictionary<string, string>();
            Body = new ListView { ItemsSource = values, Height = 300, Width = 400 };
            AddButton("Close", true, null);
        }
    }

    ///<summary>
    /// The state tax summary: hosts the state summary form.
    ///</summary>
    public class StateTaxSummaryView : DialogWindow
    {
        public StateTaxSummaryView()
            : base("State Tax Summary")
        {
            // As in ItemizationWindow, the body is the public border that the opener fills.
            Body = ContentPanel;
            AddButton("Close", true, null);
        }

        public Border ContentPanel { get; } = new Border();
    }

    ///<summary>
    /// The PDF attachments of the return.
    ///</summary>
    public class AttachmentsView : DialogWindow
    {
        public AttachmentsView()
            : base("Attachments")
        {
            ViewModel = new AttachmentsViewModel();
            Body = new TextBlock { Text = "PDF documents attached to this return." };
            // Goes back to the interview through the view model, then closes the dialog.
            AddButton("Go to interview", null, (s, e) => { ViewModel.BackToInterview(); Close(); });
            AddButton("Close", true, null);
        }

        public AttachmentsViewModel ViewModel { get; private set; }
    }

    ///<summary>
    /// Tells whether the attachments option is shown.
    ///</summary>
    public class AttachmentsEventArgs : EventArgs
    {
        public AttachmentsEventArgs(bool show)
        {
            Show = show;
        }

        public bool Show { get; private set; }
    }
}
