using System.Windows;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// Asks to confirm removing a return from the list: Delete closes it with true, Cancel with
    /// false; DeleteFile tells whether the file itself goes too.
    /// </summary>
    public partial class DeleteReturnConfirmationDialog : Window
    {
        public DeleteReturnConfirmationDialog(string fullFileName)
        {
            InitializeComponent();
            fileNameText.Text = fullFileName;
        }

        public bool DeleteFile
        {
            get { return deleteFileCheckBox.IsChecked == true; }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
