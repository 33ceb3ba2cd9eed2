using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Forms.Forms.ViewModel
{
    ///<summary>
    /// Base of the forms view models: property change and the request to show a form.
    ///</summary>
    public class FormsViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<FormsDisplayEventArgs> ShowForm = delegate { };

        ///<summary>Asks for a form copy to be shown.</summary>
        public void RequestShowForm(string formAddress, string displayName)
        {
            ShowForm(this, new FormsDisplayEventArgs { FormCopyAddress = formAddress, DisplayName = displayName });
        }

        public virtual void Dispose()
        {
            PropertyChanged = null;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    ///<summary>
    /// The list of the forms of the active return.
    ///</summary>
    public class OpenFormsViewModel : FormsViewModelBase
    {
        public event EventHandler ShowFormErrors = delegate { };

        public ObservableCollection<ContainerCopy> Forms { get; } = new ObservableCollection<ContainerCopy>();

        ///<summary>Gets the copy the user is in.</summary>
        public ValueAddress ActiveCopy { get; private set; }

        ///<summary>Reads the forms again.</summary>
        public void ForceRefresh()
        {
            Forms.Clear();
            ITaxDataModelService service = TaxDataModelService.Instance;
            if (service.ActiveTaxReturnProject != null)
            {
                foreach (ContainerCopy copy in service.EnumerateContainerCopies(new EnumerateContainerCopiesContext(service.ActiveTaxReturnProject)).SelectMany(g => g.Containers))
                {
                    Forms.Add(copy);
                }
            }
        }

        public void SetActiveCopyContext(ValueAddress address)
        {
            ActiveCopy = address;
            OnPropertyChanged("ActiveCopy");
        }

        ///<summary>Opens the dialog that adds a form (its list is the catalogue's forms).</summary>
        public void ShowAddFormDialog()
        {
            ShowFormErrors(this, EventArgs.Empty);
        }

        ///<summary>Finds the next (or previous) copy after the current one that has errors; none are kept by the engine stand-in.</summary>
        public FieldDescriptor FindNextCopyWithErrors(FieldDescriptor current, bool wrap, bool forward)
        {
            return null;
        }
    }

    ///<summary>
    /// The form errors of the active return.
    ///</summary>
    public class FormErrorViewModel : FormsViewModelBase
    {
        private bool myIsExpanded;
        private ValueAddress mySelectedFormField;

        public event EventHandler<FormsDisplayEventArgs> RequestNextFormError = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestPreviousFormError = delegate { };

        public ObservableCollection<ValueAddress> Errors { get; } = new ObservableCollection<ValueAddress>();

        public bool IsExpanded
        {
            get { return myIsExpanded; }
            set
            {
                myIsExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public ValueAddress SelectedFormField
        {
            get { return mySelectedFormField; }
            set
            {
                mySelectedFormField = value;
                OnPropertyChanged("SelectedFormField");
            }
        }

        ///<summary>Reads the errors again: the fields marked in error among the ones the user went through.</summary>
        public void ForceRefresh()
        {
            if (mySelectedFormField != null && mySelectedFormField.IsInError && !Errors.Any(e => e.CopyAddress == mySelectedFormField.CopyAddress && e.FieldIndex == mySelectedFormField.FieldIndex))
            {
                Errors.Add(mySelectedFormField);
            }
        }

        public void Next(bool forward)
        {
            ValueAddress at = mySelectedFormField ?? new ValueAddress();
            FormsDisplayEventArgs args = new FormsDisplayEventArgs { FormCopyAddress = at.CopyAddress, FieldIndex = at.FieldIndex, ElementIndex = at.ElementIndex };
            if (forward)
            {
                RequestNextFormError(this, args);
            }
            else
            {
                RequestPreviousFormError(this, args);
            }
        }
    }

    ///<summary>
    /// The tax data list.
    ///</summary>
    public class TaxDataViewModel : FormsViewModelBase
    {
        public event EventHandler SwitchToInterviewMode = delegate { };

        public bool FormsModeActive { get; set; }

        public IDictionary<string, string> Data { get; set; }

        public void BackToInterview()
        {
            SwitchToInterviewMode(this, EventArgs.Empty);
        }
    }

    ///<summary>
    /// Chooses the form a link or quick zoom creates when the engine could not decide.
    ///</summary>
    public class AddFormNavigationViewModel : FormsViewModelBase
    {
        public CreateContainerCopyContext ContainerCopyContext { get; set; }

        ///<summary>Creates the chosen form and shows it.</summary>
        public void Create(string templateId)
        {
            ContainerCopyContext.ContainerTemplateId = templateId;
            CreateContainerCopyContext result = TaxDataModelService.Instance.CreateContainerCopy(ContainerCopyContext);
            if (result.Copy != null)
            {
                RequestShowForm(result.Copy.Address, result.Copy.ShortName);
            }
        }
    }

    ///<summary>
    /// The supporting-details window.
    ///</summary>
    public class ItemizationViewModel : FormsViewModelBase
    {
        public event EventHandler<DisplayHelpEventArgs> RequestItemizationHelp = delegate { };
        public event EventHandler RequestPrintItemization = delegate { };

        public string FormAddress { get; set; }

        public void Help()
        {
            RequestItemizationHelp(this, new DisplayHelpEventArgs { Type = Intuit.Dalvevik.Quaroria.Service.Help.HelpType.TaxData, ScreenId = FormAddress, PopupHelp = true });
        }

        public void Print()
        {
            RequestPrintItemization(this, EventArgs.Empty);
        }
    }

    ///<summary>
    /// The attachments of the return.
    ///</summary>
    public class AttachmentsViewModel : FormsViewModelBase
    {
        public event EventHandler SwitchToInterviewMode = delegate { };

        public void BackToInterview()
        {
            SwitchToInterviewMode(this, EventArgs.Empty);
        }
    }
}
