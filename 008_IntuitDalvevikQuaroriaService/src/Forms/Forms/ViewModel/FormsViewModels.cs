using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Service.Forms.RenderModel;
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
        }

        public event EventHandler AddFormRequested = delegate { };

        ///<summary>Opens the dialog that adds a form (its list is the catalogue's forms).</summary>
        public void ShowAddFormDialog()
        {
            AddFormRequested(this, EventArgs.Empty);
        }

        ///<summary>Asks for the form errors to be shown or hidden.</summary>
        public void ToggleFormErrors()
        {
            ShowFormErrors(this, EventArgs.Empty);
        }

        ///<summary>
        /// Finds the next (or previous) copy of the return after the current one that has errors,
        /// going round the end when wrap; the descriptor stands before its first (after its last)
        /// field. Null when no other copy has errors.
        ///</summary>
        public FieldDescriptor FindNextCopyWithErrors(FieldDescriptor current, bool wrap, bool forward)
        {
            ForceRefresh();
            List<string> copies = Forms.Select(c => c.Address).ToList();
            if (!forward)
            {
                copies.Reverse();
            }

            int at = copies.IndexOf(current != null ? current.FormAddress : null);
            IEnumerable<string> order = copies.Skip(at + 1);
            if (wrap)
            {
                order = order.Concat(copies.Take(Math.Max(at, 0)));
            }

            FormModel model = new FormModel();
            string next = order.FirstOrDefault(a => model.GetErrorFields(a).Count > 0);
            return next == null ? null : new FieldDescriptor { FormAddress = next, FieldIndex = forward ? -1 : int.MaxValue };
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
                if (value)
                {
                    ForceRefresh();
                }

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

        ///<summary>Reads the errors again: the fields in error of every copy of the return.</summary>
        public void ForceRefresh()
        {
            Errors.Clear();
            ITaxDataModelService service = TaxDataModelService.Instance;
            if (service.ActiveTaxReturnProject == null)
            {
                return;
            }

            FormModel model = new FormModel();
            foreach (ContainerCopy copy in service.EnumerateContainerCopies(new EnumerateContainerCopiesContext(service.ActiveTaxReturnProject)).SelectMany(g => g.Containers))
            {
                foreach (int field in model.GetErrorFields(copy.Address))
                {
                    Errors.Add(new ValueAddress { CopyAddress = copy.Address, FieldIndex = field, IsInError = true });
                }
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
