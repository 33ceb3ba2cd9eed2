/*
 * Tests the framework's building blocks one class at a time: the Ioc container, the local command
 * and event mediators, ConfigManager's XML settings files, DeclaredBuilder, the Win32 INI calls in
 * NativeMethods and ColumnSortState. Each Ioc registration kind gets its own empty interface as
 * key. The configuration, builder and INI tests each work on a new Guid-named file under the temp
 * folder, so no file carries over between tests.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.Win32;
using Xunit;

namespace Intuit.Dalvevik.Map.Tests
{
    /// <summary>
    /// Service implements the four registered interfaces; IUnregisteredService is never registered
    /// in this file, so resolving it shows the empty case.
    /// </summary>
    public interface IInstanceService { }
    public interface IFactoryService { }
    public interface ITransientService { }
    public interface ISingletonService { }
    public interface IUnregisteredService { }
    public class Service : IInstanceService, IFactoryService, ITransientService, ISingletonService { }

    public class IocTests
    {
        [Fact]
        public void EachRegistrationKindHasItsLifetime()
        {
            Service instance = new Service();
            // An instance registration hands back that same object.
            Ioc.Register<IInstanceService>(instance);
            int made = 0;
            // The factory runs on every Resolve, so the two resolves below leave made at 2 and
            // give two objects.
            Ioc.Register<IFactoryService>(() => { made++; return new Service(); });
            // A type registration without the flag builds a new Service per resolve, while true on
            // the next line keeps one shared object that TryResolve returns too.
            Ioc.Register<ITransientService, Service>();
            Ioc.Register<ISingletonService, Service>(true);

            Assert.Same(instance, Ioc.Resolve<IInstanceService>());
            Assert.NotSame(Ioc.Resolve<IFactoryService>(), Ioc.Resolve<IFactoryService>());
            Assert.Equal(2, made);
            Assert.NotSame(Ioc.Resolve<ITransientService>(), Ioc.Resolve<ITransientService>());
            Assert.Same(Ioc.Resolve<ISingletonService>(), Ioc.TryResolve<ISingletonService>());
        }

        [Fact]
        public void NothingRegisteredResolveThrowsTryResolveAnswersNull()
        {
            // Resolve throws InvalidOperationException for an unregistered type, where TryResolve
            // answers null.
            Assert.Throws<InvalidOperationException>(() => Ioc.Resolve<IUnregisteredService>());
            Assert.Null(Ioc.TryResolve<IUnregisteredService>());
        }
    }

    public class MediatorTests
    {
        [Fact]
        public void CommandPublishAnswersLastNonNullAnswerAndStopsAfterUnsubscribe()
        {
            ICommandMediator mediator = new LocalCommandMediator();
            Func<object, EventArgs, object> first = (s, e) => "first";
            Func<object, EventArgs, object> silent = (s, e) => null;
            Assert.Null(mediator.Publish("k", this, EventArgs.Empty));

            mediator.Subscribe("k", first);
            mediator.Subscribe("k", silent);
            // silent subscribes after first, but its null answer does not replace "first"; an
            // unknown key still answers null.
            Assert.Equal("first", mediator.Publish("k", this, EventArgs.Empty));
            Assert.Null(mediator.Publish("other", this, EventArgs.Empty));

            mediator.Unsubscribe("k", first);
            // Only silent is left, so the answer falls back to null.
            Assert.Null(mediator.Publish("k", this, EventArgs.Empty));
        }

        [Fact]
        public void EventReachesEverySubscriberWithSenderAndArgs()
        {
            IEventMediator mediator = new LocalEventMediator();
            EventArgs sent = new EventArgs();
            int calls = 0;
            // The handler adds 1 and the second adds 10: the first publish reaches both (11), the
            // second only the lambda (21).
            EventHandler handler = (s, e) => { Assert.Same(this, s); Assert.Same(sent, e); calls++; };
            mediator.Subscribe("k", handler);
            mediator.Subscribe("k", (s, e) => calls += 10);

            mediator.Publish("k", this, sent);
            mediator.Unsubscribe("k", handler);
            mediator.Publish("k", this, sent);

            Assert.Equal(21, calls);
        }

        [Fact]
        public void AsyncPublishRunsOffTheCallersThreadAndCallsBack()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            ICommandMediator commands = new LocalCommandMediator();
            int callerThread = Thread.CurrentThread.ManagedThreadId;
            // Starting equal to the caller's id means the NotEqual check fails if the handler
            // never runs.
            int handlerThread = callerThread;
            commands.Subscribe("k", (s, e) => { handlerThread = Thread.CurrentThread.ManagedThreadId; return 42; });
            object answer = null;
            ManualResetEvent done = new ManualResetEvent(false);

            commands.AsyncPublish("k", this, EventArgs.Empty, a => { answer = a; done.Set(); });

            // The 5000 ms bound makes a lost callback fail the test instead of hanging it.
            Assert.True(done.WaitOne(5000));
            Assert.Equal(42, answer);
            Assert.NotEqual(callerThread, handlerThread);

            IEventMediator events = new LocalEventMediator();
            ManualResetEvent called = new ManualResetEvent(false);
            bool handled = false;
            events.Subscribe("e", (s, e) => handled = true);
            // An event publish has no answer, so its callback takes no arguments and only signals
            // completion.
            events.AsyncPublish("e", this, EventArgs.Empty, () => called.Set());
            Assert.True(called.WaitOne(5000));
            Assert.True(handled);
        }
    }

    public class ConfigurationTests
    {
        private static string NewFile()
        {
            // Only the path is built; the Guid folder is not created here, so tests that write the
            // file directly create it first.
            return Path.Combine(Path.GetTempPath(), "mapcfg-" + Guid.NewGuid().ToString("N"), "settings.xml");
        }

        [Fact]
        public void SetStoresToTheFileAndAFreshReadFindsIt()
        {
            string file = NewFile();
            // Set calls write straight to the file, and the flag is stored as the text True.
            ConfigManager.SetBoolean(file, "Flag", true);
            ConfigManager.SetString(file, "Name", "value");

            XmlReadBack(file, "Flag", "True");
            Assert.True(ConfigManager.GetBoolean(file, "Flag", false));
            Assert.Equal("value", ConfigManager.GetString(file, "Name", "default"));
        }

        [Fact]
        public void InstanceSettingsReachTheFileOnlyWhenStored()
        {
            string file = NewFile();
            IBaseConfiguration config = ConfigManager.GetConfiguration(file);
            // Changes to the configuration object stay in memory until StoreConfiguration writes
            // them, and GetConfiguration later returns that same object for the path.
            config.SetString("Answer", "1");
            Assert.False(File.Exists(file));

            ConfigManager.Instance.StoreConfiguration(file, config);

            XmlReadBack(file, "Answer", "1");
            Assert.Same(config, ConfigManager.GetConfiguration(file));
        }

        [Fact]
        public void MissingOrMalformedValuesGiveTheDefault()
        {
            string file = NewFile();
            Assert.Equal("d", ConfigManager.GetString(file, "Absent", "d"));
            ConfigManager.SetString(file, "NotBool", "maybe");
            // maybe is not a boolean, so the default true comes back; an XPath on a value that is
            // not XML gives the default too.
            Assert.True(ConfigManager.GetBoolean(file, "NotBool", true));
            Assert.Equal("d", ConfigManager.GetStringUsingXPath(file, "NotBool", "/A", "d"));
        }

        [Fact]
        public void XPathReadsElementsAndAttributesOfAnXmlValue()
        {
            string file = NewFile();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Each Setting holds an XML value, and the XPath runs against that value's own root,
            // not against the Configuration document.
            File.WriteAllText(file,
                "<Configuration><Setting Key=\"List\"><FormSetIDList><FormSetID Key=\"1040\">US1040</FormSetID></FormSetIDList></Setting>" +
                "<Setting Key=\"Items\"><Items><Item Section=\"ProductSpecification\" ININame=\"prd.ini\" /></Items></Setting></Configuration>");

            Assert.Equal("US1040", ConfigManager.GetStringUsingXPath(file, "List", "/FormSetIDList/FormSetID[@Key='1040']", ""));
            // Attributes can be selected too, and a path with no match, as for 1065, yields the
            // default.
            Assert.Equal("prd.ini", ConfigManager.GetStringUsingXPath(file, "Items", "//Item[@Section='ProductSpecification']/@ININame", ""));
            Assert.Equal("none", ConfigManager.GetStringUsingXPath(file, "List", "/FormSetIDList/FormSetID[@Key='1065']", "none"));
        }

        private static void XmlReadBack(string file, string key, string expected)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(file);
            Assert.Equal(expected, doc.SelectSingleNode("/Configuration/Setting[@Key='" + key + "']").InnerText);
        }
    }

    public class DeclaredBuilderTests
    {
        [Fact]
        public void BuildsTheDeclaredObjectOrSaysWhatFailed()
        {
            string file = Path.Combine(Path.GetTempPath(), "mapdecl-" + Guid.NewGuid().ToString("N") + ".xml");
            // The value is XAML-style markup whose xmlns maps to System.Text in mscorlib, so the
            // builder makes a StringBuilder with Capacity 64.
            ConfigManager.SetString(file, "Good", "<StringBuilder xmlns=\"clr-namespace:System.Text;assembly=mscorlib\" Capacity=\"64\" />");
            ConfigManager.SetString(file, "Bad", "<NoSuchType xmlns=\"clr-namespace:Nowhere\" />");

            StringBuilder built = Assert.IsType<StringBuilder>(DeclaredBuilder.ObjectFromConfig(file, "Good"));
            Assert.Equal(64, built.Capacity);
            // A missing key and a type that cannot be found fail with different exception types.
            Assert.Throws<ConfigModuleException>(() => DeclaredBuilder.ObjectFromConfig(file, "Absent"));
            Assert.Throws<DeclaredObjectModelException>(() => DeclaredBuilder.ObjectFromConfig(file, "Bad"));
        }
    }

    public class IniFileTests
    {
        [Fact]
        public void WrittenValuesReadBackPerSectionIgnoringCase()
        {
            string file = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid().ToString("N") + ".ini");
            // Two sections share the key FormPath1, and the first section is followed by a blank
            // line.
            File.WriteAllLines(file, new[] { "[EngineOptions]", "FormPath1=C:\\old", "", "[Other]", "FormPath1=other" });

            // These calls update the file in place: a present key is replaced, a new key lands
            // after the section's last entry, and a new section goes at the end, as the line list
            // below checks.
            NativeMethods.WritePrivateProfileString("EngineOptions", "FormPath1", "C:\\Forms", file);
            NativeMethods.WritePrivateProfileString("EngineOptions", "CachePath", "C:\\Cache", file);
            NativeMethods.WritePrivateProfileString("New", "Key", "v", file);

            // Section and key names are matched without regard to case.
            Assert.Equal("C:\\Forms", Read("engineoptions", "formpath1", file, 100));
            Assert.Equal("C:\\Cache", Read("EngineOptions", "CachePath", file, 100));
            Assert.Equal("other", Read("Other", "FormPath1", file, 100));
            Assert.Equal("v", Read("New", "Key", file, 100));
            Assert.Equal(new[] { "[EngineOptions]", "FormPath1=C:\\Forms", "CachePath=C:\\Cache", "", "[Other]", "FormPath1=other", "[New]", "Key=v" }, File.ReadAllLines(file));
        }

        [Fact]
        public void MissingKeysGiveTheDefaultAndLongValuesAreCut()
        {
            string file = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid().ToString("N") + ".ini");
            // The file does not exist yet, so the default comes back; the write then creates it.
            Assert.Equal("dflt", Read("S", "K", file, 100));
            NativeMethods.WritePrivateProfileString("S", "K", "abcdef", file);

            StringBuilder buffer = new StringBuilder();
            // A 4-character buffer holds three characters and the terminating null, so the value
            // is cut to abc and 3 is returned.
            Assert.Equal(3, NativeMethods.GetPrivateProfileString("S", "K", "", buffer, 4, file));
            Assert.Equal("abc", buffer.ToString());
        }

        private static string Read(string section, string key, string file, int size)
        {
            StringBuilder buffer = new StringBuilder(size);
            NativeMethods.GetPrivateProfileString(section, key, "dflt", buffer, size, file);
            return buffer.ToString();
        }
    }

    public class SortableListViewTests
    {
        [Fact]
        public void ClickedColumnSortsAscendingThenReversesAndANewColumnStartsAscending()
        {
            ColumnSortState sort = new ColumnSortState();
            // Clicks on one column alternate Ascending and Descending, starting Ascending.
            Assert.Equal(ListSortDirection.Ascending, sort.Click("FileName"));
            Assert.Equal(ListSortDirection.Descending, sort.Click("FileName"));
            Assert.Equal(ListSortDirection.Ascending, sort.Click("FileName"));
            // This leaves FileName Descending, yet a click on a new column still starts Ascending
            // and makes it the sort property.
            sort.Click("FileName");
            Assert.Equal(ListSortDirection.Ascending, sort.Click("Date"));
            Assert.Equal("Date", sort.Property);
        }
    }
}
