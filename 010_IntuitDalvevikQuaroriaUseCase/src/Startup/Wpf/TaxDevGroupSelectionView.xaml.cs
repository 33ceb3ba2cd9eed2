using System.Windows;
using Intuit.Dalvevik.Quaroria.UseCase.Startup.ViewModel;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.Wpf
{
    /// <summary>
    /// Lists the formsets found for TaxDev; Launch keeps the selected one and closes with true,
    /// Cancel closes with false.
    /// </summary>
    public partial class TaxDevGroupSelectionView : Window
    {
        private readonly TaxDevGroupSelectionViewModel myViewModel;

        public TaxDevGroupSelectionView(TaxDevGroupSelectionViewModel viewModel)
        {
            InitializeComponent();
            myViewModel = viewModel;
            DataContext = viewModel;
        }

        /// <summary>
        /// A formset that cannot be launched keeps the dialog open (the view model says why).
        /// </summary>
        private void LaunchButton_Click(object sender, RoutedEventArgs e)
        {
            FormPathItem item = formPathList.SelectedItem as FormPathItem;
            if (item != null && myViewModel.LaunchWithFormPathItem(item))
            {
                DialogResult = true;
            }
        }
    }
}
