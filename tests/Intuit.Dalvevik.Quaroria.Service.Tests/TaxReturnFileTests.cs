/*
 * Saves and reopens tax return files through the container persistence and protection services,
 * checking password protection and the error codes for bad paths. Each test builds a fresh
 * temporary folder and runtime in the constructor, points the returns list there, and deletes the
 * folder in Dispose. The services are process-wide singletons, so values set on them, such as
 * NewCredentials, stay set across tests. NewReturn creates an active 1040 project with two known
 * field values, and Open loads a file back with optional credentials.
 */
using System;
using System.IO;
using Intuit.Dalvevik.Quaroria.Persistence;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Intuit.Dalvevik.Quaroria.Service.TaxPersistence;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.Service.Tests
{
    public class TaxReturnFileTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps runs from sharing files.
        /// </summary>
        private readonly string myFolder = Path.Combine(Path.GetTempPath(), "svc-tests-" + Guid.NewGuid().ToString("N"));
        private readonly TaxDataModelService myEngine = TaxDataModelService.Instance;
        private readonly TdmRuntime myRuntime;

        public TaxReturnFileTests()
        {
            Directory.CreateDirectory(myFolder);
            // The returns list is written inside the per-test folder, so deleting the folder
            // removes it too.
            TaxReturnService.Instance.ReturnsListFile = Path.Combine(myFolder, "returns.xml");
            myRuntime = myEngine.CreateRuntime(new CreateRuntimeContext());
            // The runtime must be active before NewReturn sets field values through the engine.
            myEngine.ActiveRuntime = myRuntime;
        }

        public void Dispose()
        {
            Directory.Delete(myFolder, true);
        }

        private TaxReturnProject NewReturn()
        {
            TaxReturnProject project = myEngine.CreateTaxReturnProject(new CreateTaxReturnProjectContext(myRuntime) { GroupTemplateId = "F2015US1040PER" });
            myEngine.ActiveTaxReturnProject = project;
            // PREPTIME "000042" is the value looked for later, both in the reopened return and in
            // the raw file text.
            myEngine.SetFormFieldValue("INFOWKS", "TPFNAME", 0, "Ann, \"Jr\"");
            myEngine.SetFormFieldValue("FEFHDSUM", "PREPTIME", 0, "000042");
            return project;
        }

        private TaxReturnProject Open(string file, AuthenticationCredentialsData credentials)
        {
            return TaxContainerPersistenceService.Instance.CreateTaxReturnProject(new CreateTaxReturnProjectContext(myRuntime) { PersistenceName = file, Credentials = credentials });
        }

        [Fact]
        public void ProtectedReturnNeedsItsPassword()
        {
            TaxReturnProject project = NewReturn();
            // NewCredentials is set before AddPasswordToTaxContainerReturn is called on the
            // project.
            TaxContainerAuthenticationManager.Instance.NewCredentials = new AuthenticationCredentialsData { Password = "secret" };
            Assert.True(TaxContainerPersistenceService.Instance.AddPasswordToTaxContainerReturn(project));
            string file = Path.Combine(myFolder, "protected.tax2015");
            TaxContainerPersistenceService.Instance.PersistTaxReturnProject(new PersistTaxReturnProjectContext(project, file));

            // Opening a protected file without credentials throws with the code asking for user
            // attention. Authenticate with a wrong password instead answers Fail without throwing.
            AuthenticationServiceOperationException none = Assert.Throws<AuthenticationServiceOperationException>(() => Open(file, null));
            Assert.Equal((int)AuthenticationResultCode.RequiresUserAttention, none.Code);
            Assert.Equal(AuthenticationResultCode.Fail, FileProtectionService.Instance.Authenticate(file, new AuthenticationCredentialsData { Password = "wrong" }));

            myEngine.ActiveTaxReturnProject = Open(file, new AuthenticationCredentialsData { Password = "secret" });
            Assert.Equal("000042", myEngine.GetFormFieldValue("FEFHDSUM", "PREPTIME", 0));
            // The saved file does not hold the field value as readable text.
            Assert.DoesNotContain("000042", File.ReadAllText(file));
        }

        [Fact]
        public void FileErrorsAreReportedWithContainerErrorCodes()
        {
            TaxReturnProject project = NewReturn();
            string notAContainer = Path.Combine(myFolder, "plain.tax2015");
            File.WriteAllText(notAContainer, "not a tax file");

            // A file that exists but is not a container gives a different code from a path that
            // does not exist.
            Assert.Equal(ContainerErrorCodes.InvalidTaxContainerFile, Assert.Throws<PersistenceException>(() => Open(notAContainer, null)).ContainerExceptionErrorCode);
            Assert.Equal(ContainerErrorCodes.FileNotFound, Assert.Throws<PersistenceException>(() => Open(Path.Combine(myFolder, "missing.tax2015"), null)).ContainerExceptionErrorCode);
            // The transfer's password check: its callers take FileNotFoundException for a file they can't read.
            Assert.IsType<PersistenceException>(Assert.Throws<FileNotFoundException>(() => FileProtectionService.Instance.Authenticate(notAContainer, null)).InnerException);
            // Saving does not create a missing folder; it fails with DirectoryNotFound.
            PersistenceException save = Assert.Throws<PersistenceException>(() => TaxContainerPersistenceService.Instance.PersistTaxReturnProject(new PersistTaxReturnProjectContext(project, Path.Combine(myFolder, "nofolder", "a.tax2015"))));
            Assert.Equal(ContainerErrorCodes.DirectoryNotFound, save.ContainerExceptionErrorCode);
        }
    }
}
