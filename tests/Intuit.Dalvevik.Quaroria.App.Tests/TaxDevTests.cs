/*
 * Checks TaxDevTools.findFormsetsInDir on a folder tree built under the test root. The expected
 * result lists the ttx folders of the formsets, with main first and then alpha and the nested
 * gamma/build. It skips ttwin and the beta formset, which holds no form file. A root that is
 * missing yields nothing.
 */
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Quaroria.UseCase.Startup;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.App.Tests
{
    public class TaxDevTests
    {
        public TaxDevTests()
        {
            TestEnvironment.Init();
            ServiceRegistration.RegisterServices();
        }

        /// <summary>
        /// Builds root/folder/forms/win/per/ttx, optionally puts one form file in it, and returns
        /// that ttx path for comparison.
        /// </summary>
        private static string Forms(string root, string folder, bool withForm)
        {
            string forms = Path.Combine(root, folder, "forms", "win", "per", "ttx");
            Directory.CreateDirectory(forms);
            if (withForm)
            {
                File.WriteAllText(Path.Combine(forms, "f1040.frm"), "form");
            }
            return forms;
        }

        [Fact]
        public void FormsetSearchListsMainFirstAndSkipsTtwinAndEmptyFormsets()
        {
            string root = Path.Combine(TestEnvironment.Root, "TY15");
            string alpha = Forms(root, "alpha", true);
            string main = Forms(root, "main", true);
            Forms(root, "ttwin", true);
            Forms(root, "beta", false);
            // Nested two levels below the root, and still expected in the result.
            string nested = Forms(root, Path.Combine("gamma", "build"), true);

            // The paths keep the Windows separators the code joins them with (MONO_IOMAP=all finds them).
            Assert.Equal(new[] { main, alpha, nested }, TaxDevTools.findFormsetsInDir(root).Select(p => p.Replace('\\', '/')));
            // A root that does not exist gives an empty result rather than an error.
            Assert.Empty(TaxDevTools.findFormsetsInDir(Path.Combine(root, "missing")));
        }
    }
}
