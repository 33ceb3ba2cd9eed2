/*
 * Password dialogs for tax files. PromptForCredentialsView asks for the password of a protected
 * file and hands it to its view model, which keeps any security question and answer it already
 * had. ModifyCredentialsView takes a new password twice and, only when both entries match and are
 * not empty, stores it on the authentication manager for use at the next save.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;
using Intuit.Dalvevik.Quaroria.Service.Wpf;

namespace Intuit.Dalvevik.Quaroria.Service.Authentication.Authentication.WPF
{
    ///<summary>
    /// The password prompt's model: the file and the credentials entered.
    ///</summary>
    public class PromptForCredentialsViewModel
    {
        public PromptForCredentialsViewModel(string fileName, AuthenticationCredentialsData credentials)
        {
            FileName = fileName;
            // A null argument becomes an empty credentials object, so Accept can copy
            // SecurityQuestion and SecurityAnswer without a null check.
            Credentials = credentials ?? new AuthenticationCredentialsData();
        }

        public string FileName { get; private set; }

        public AuthenticationCredentialsData Credentials { get; set; }

        ///<summary>Takes the password entered.</summary>
        public void Accept(string password)
        {
            // A new object replaces Credentials instead of changing it, so the object passed to
            // the constructor keeps its old password while the question and answer carry over.
            Credentials = new AuthenticationCredentialsData { Password = password, SecurityQuestion = Credentials.SecurityQuestion, SecurityAnswer = Credentials.SecurityAnswer };
        }
    }

    ///<summary>
    /// Asks for the password of a protected file.
    ///</summary>
    public class PromptForCredentialsView : DialogWindow
    {
        public PromptForCredentialsView(PromptForCredentialsViewModel viewModel)
            : base("Password")
        {
            PasswordBox password = new PasswordBox { MinWidth = 200 };
            Body = Labeled("Enter the password of " + viewModel.FileName + ":", password);
            // The box is read when OK is clicked, not when the dialog is built, so the typed
            // password reaches Accept.
            AddButton("OK", true, (s, e) => viewModel.Accept(password.Password));
            AddButton("Cancel", false, null);
        }
    }

    ///<summary>
    /// Adds or changes the password of the open return; the password is applied when the return is saved.
    ///</summary>
    public class ModifyCredentialsView : DialogWindow
    {
        public ModifyCredentialsView()
            : base("Password")
        {
            PasswordBox password = new PasswordBox { MinWidth = 200 };
            PasswordBox confirm = new PasswordBox { MinWidth = 200 };
            StackPanel body = new StackPanel();
            body.Children.Add(Labeled("New password:", password));
            body.Children.Add(Labeled("Confirm password:", confirm));
            Body = body;
            AddButton("OK", null, (s, e) =>
            {
                // An empty or mismatched entry leaves DialogResult unset and NewCredentials
                // untouched, so the dialog stays open for another try.
                if (password.Password.Length > 0 && password.Password == confirm.Password)
                {
                    TaxContainerAuthenticationManager.Instance.NewCredentials = new AuthenticationCredentialsData { Password = password.Password };
                    DialogResult = true;
                }
            });
            AddButton("Cancel", false, null);
        }
    }
}
