/*
 * Checks that a Win32Window built from a form's raw handle, passed as owner to Form.Show, makes
 * that form the dialog's Owner.
 */
using System.Windows.Forms;
using Xunit;

namespace Intuit.Spc.Esd.WinClient.Application.Update.Tests
{
    public class Win32WindowTests
    {
        [Fact]
        public void RawHandleOwnsAWindowsFormsWindow()
        {
            using (Form owner = new Form { Text = "owner" })
            using (Form dialog = new Form { Text = "dialog" })
            {
                owner.Show();
                dialog.Show(new Win32Window(owner.Handle));
                Assert.Same(owner, dialog.Owner);
            }
        }
    }
}
