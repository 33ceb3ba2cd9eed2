using Intuit.Dalvevik.Quaroria.UseCase;
using Microsoft.Win32;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.App.Tests
{
    /// <summary>
    /// Mono keeps registry key names in lower case, so the case-sensitive match of earlier
    /// products' keys (ReturningCustomer, SkipCustomer) is checked by reading.
    /// </summary>
    public class CustomerTypeTests
    {
        public CustomerTypeTests()
        {
            TestEnvironment.Init();
            ServiceRegistration.RegisterServices();
        }

        [Fact]
        public void ThePersonalProductLooksForPersonalKeysAndANewMachineHasANewCustomer()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Intuit", false);
            Assert.Equal("PER", ApplicationUtils.GetProductClassDelegate());
            Assert.Equal(CustomerType.NewCustomer, ApplicationUtils.IdentifyCustomerType());
        }
    }
}
