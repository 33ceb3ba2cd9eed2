/*
 * Lets the user pick the template for a new return. The dialog builds a view model whose list
 * holds the presenter's filtered templates. It binds a list box to that list, showing each
 * ShortName and yielding its Id. On OK it stores the chosen Id in the view model, where
 * hasValidSelectedGroupTemplate tells whether that Id matches a listed template.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Service.Wpf;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel.TaxDataModel
{
    ///<summary>
    /// The choice of the template of a new return.
    ///</summary>
    public class SelectGroupTemplateViewModel
    {
        public SelectGroupTemplateViewModel(TaxReturnPresenter presenter)
        {
            // The presenter queries and filters on every read, so this list is a snapshot taken
            // when the dialog opens.
            GroupTemplates = presenter.GroupTemplates;
        }

        public IList<GroupTemplate> GroupTemplates { get; private set; }

        public string SelectedGroupTemplateId { get; set; }

        ///<summary>Gets a value indicating whether the template chosen is one offered.</summary>
        public bool hasValidSelectedGroupTemplate
        {
            get
            {
                foreach (GroupTemplate template in GroupTemplates)
                {
                    if (template.Id == SelectedGroupTemplateId)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }

    ///<summary>
    /// Lists the templates offered for a new return.
    ///</summary>
    public class SelectGroupTemplateDialog : DialogWindow
    {
        public SelectGroupTemplateDialog(TaxReturnPresenter presenter)
            : base("New Tax Return")
        {
            ViewModel = new SelectGroupTemplateViewModel(presenter);
            ListBox list = new ListBox { ItemsSource = ViewModel.GroupTemplates, DisplayMemberPath = "ShortName", SelectedValuePath = "Id", MinWidth = 250 };
            Body = Labeled("Choose the return to prepare:", list);
            // SelectedValue is the template Id through SelectedValuePath, and it is null when no
            // row is selected.
            AddButton("OK", true, (s, e) => ViewModel.SelectedGroupTemplateId = list.SelectedValue as string);
            AddButton("Cancel", false, null);
        }

        public SelectGroupTemplateViewModel ViewModel { get; private set; }
    }
}
