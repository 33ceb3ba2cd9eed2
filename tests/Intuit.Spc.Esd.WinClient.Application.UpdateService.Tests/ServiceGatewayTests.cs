/*
 * Tests ServiceGateway, which starts and stops a plugin named by assembly and type. JournalPlugin
 * records each Start and Stop by appending a line to a file whose path comes through AppDomain
 * data. That way, calls made in a second domain can still be checked after that domain is
 * unloaded. The second test checks which inputs make Start throw.
 */
using System;
using System.IO;
using Xunit;

namespace Intuit.Spc.Esd.WinClient.Application.UpdateService.Tests
{
    /// <summary>
    /// Appends what it is told to the file named by the domain's "journal" data.
    /// </summary>
    public class JournalPlugin : ServicePlugin
    {
        public JournalPlugin() : base("journal")
        {
        }

        private static void Write(string what)
        {
            // Reads the path from the current domain's data, so SetData must run in the domain
            // where the plugin runs. FriendlyName shows which domain ran it.
            File.AppendAllText((string)AppDomain.CurrentDomain.GetData("journal"), what + " in " + AppDomain.CurrentDomain.FriendlyName + "\n");
        }

        public override void Start() { Write("started " + PluginName); }

        public override void Stop() { Write("stopped " + PluginName); }
    }

    public class ServiceGatewayTests
    {
        [Fact]
        public void HostStartsANamedPluginInASecondAppDomainAndStopsIt()
        {
            string journal = Path.GetTempFileName();
            // The test's base folder lets the new domain load both this assembly and the
            // gateway's.
            AppDomain domain = AppDomain.CreateDomain("update-service", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.SetData("journal", journal);
                ServiceGateway gateway = (ServiceGateway)domain.CreateInstanceAndUnwrap(typeof(ServiceGateway).Assembly.FullName, typeof(ServiceGateway).FullName);
                // Stop before any Start is expected to write nothing, since the journal ends up
                // holding only the two lines.
                gateway.Stop();
                gateway.AssemblyName = typeof(JournalPlugin).Assembly.GetName().Name;
                gateway.ServicePluginTypeName = typeof(JournalPlugin).FullName;
                gateway.Start();
                gateway.Stop();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            // Read after the unload, which confirms that both lines were written from the second
            // domain.
            Assert.Equal("started journal in update-service\nstopped journal in update-service\n", File.ReadAllText(journal));
        }

        [Fact]
        public void StartNeedsBothNamesAndAnExistingType()
        {
            ServiceGateway gateway = new ServiceGateway();
            // Each missing name gives ArgumentNullException. An unknown type name gets past those
            // checks and ends in NullReferenceException.
            Assert.Throws<ArgumentNullException>(() => gateway.Start());
            gateway.AssemblyName = typeof(JournalPlugin).Assembly.GetName().Name;
            Assert.Throws<ArgumentNullException>(() => gateway.Start());
            gateway.ServicePluginTypeName = "No.Such.Plugin";
            Assert.Throws<NullReferenceException>(() => gateway.Start());
        }
    }
}
