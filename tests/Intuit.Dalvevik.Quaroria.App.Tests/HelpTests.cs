/*
 * Checks the About view model after startup registration, with the delivery client also registered
 * in the container. It expects the version text, a licence path beside the assemblies' parent
 * folder, and version lists for the external and internal components.
 */
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Quaroria.Service.Delivery;
using Intuit.Dalvevik.Quaroria.UseCase.Help;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.App.Tests
{
    public class HelpTests
    {
        public HelpTests()
        {
            TestEnvironment.Init();
            ServiceRegistration.RegisterServices();
        }

        [Fact]
        public void AboutShowsTheVersionTextTheLicenceAndTheInstalledComponents()
        {
            // Startup registers the delivery client.
            Ioc.Register<IDeliveryService>(eDelivery.Instance);
            var about = new AboutViewModel();
            // bin is the folder of the UseCase assembly, and the licence is expected in its
            // parent: a bin of X/bin gives X/license.rtf.
            string bin = Path.GetDirectoryName(typeof(AboutViewModel).Assembly.Location);

            Assert.Contains("Version 2015.1.0", about.CopyrightText);
            Assert.Equal(Path.Combine(Path.GetDirectoryName(bin), "license.rtf"), about.LicenseFilePath);
            // Single also requires exactly one component named TPS.
            Assert.Equal("2015.10.2.1", about.ExternalVersionDetails.Single(v => v.Name == "TPS").Version);
            Assert.Contains(about.InternalVersionDetails, v => v.Name == "Intuit.Dalvevik.Quaroria.UseCase");
        }
    }
}
