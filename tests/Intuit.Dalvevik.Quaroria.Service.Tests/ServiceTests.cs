/*
 * Loads the interview, outline and screen XML types from files in the TestData folder next to the
 * test assembly and checks what each type makes of them. Load deserializes a whole file with
 * XmlSerializer, and RoundTrip serializes an object to a string and reads it back. Tests that
 * change state and then round trip therefore show which properties are written and read.
 * EntryPointMap and TopicListType are cleaned after loading and before they are searched.
 * EZStepStatus, HistoryList and InterviewBookmarkElement are changed and round tripped, and the
 * screen file is only read.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service.Interview.Screens;
using Intuit.Dalvevik.Quaroria.Service.Outline;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.Service.Tests
{
    public class ServiceTests
    {
        private static T Load<T>(string name)
        {
            // Files are looked up under the base directory's TestData folder, so they must be
            // copied next to the test assembly.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", name);
            using (FileStream stream = File.OpenRead(path))
            {
                // A new XmlSerializer is made for each call, and the cast fails if the file's root
                // does not match T.
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private static T RoundTrip<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, value);
            // Deserializes from the same string it wrote, so any property with no serialized form
            // comes back at its default.
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void EntryPointMapLoadsCleansAndFindsEntriesAndResultCodes()
        {
            EntryPointMap map = Load<EntryPointMap>("EP_Income.entrypoints");
            // Clean runs before any lookup, because the entry and persistence assertions below
            // depend on the cleaned values.
            map.Clean();

            Assert.Equal(new[] { "IncomeTable", "W2" }, map.NamedFunction.Parameter);

            // Find returns the entry point under its id as its concrete subclass, and null for an
            // unknown id, as checked at the end.
            InterviewEntryPoint w2 = Assert.IsType<InterviewEntryPoint>(map.Find("W2"));
            Assert.Equal(PersistenceType.FileMemory, w2.Persistence);
            Assert.True(w2.FilePersistence);
            Assert.Equal(InterviewScope.Transitory, w2.InterviewTopicScope);
            // Result maps are looked up by result code. "Next" points to an entry in another map,
            // "Done" calls a named function, and "Back" has no map.
            EntryPointResultMap next = Assert.IsType<EntryPointResultMap>(w2.ResultMaps.Find("Next"));
            Assert.Equal("Deductions", next.TargetEntryPoint.EntryPointMapID);
            Assert.Equal("Start", next.TargetEntryPoint.Value);
            ResultCodeMap done = Assert.IsType<ResultCodeMap>(w2.ResultMaps.Find("Done"));
            Assert.Equal("Summary", done.NamedFunction.Parameter[0]);
            Assert.Null(w2.ResultMaps.Find("Back"));

            DialogEntryPoint dialog = Assert.IsType<DialogEntryPoint>(map.Find("Dependents"));
            Assert.Equal(DialogSizes.ExtraSmall, dialog.DialogSize);
            Assert.Equal(PersistenceType.Memory, dialog.Persistence);
            Assert.Equal("Family", dialog.TopicReference.EntryPointMapID);
            Assert.Equal("dependents.htm", dialog.DHTMLPage);

            DiagnosticEntryPoint review = Assert.IsType<DiagnosticEntryPoint>(map.Find("Review"));
            Assert.Equal(DiagnosticChoices.FinalErrors, review.DiagnosticIndex);
            Assert.Equal(PersistenceType.NoPersistence, review.Persistence);
            Assert.Equal("Income", review.AssociatedInterviewEntryPoint.EntryPointMapID);

            ActionEntryPoint print = Assert.IsType<ActionEntryPoint>(map.Find("Print"));
            // This action entry point carries no result maps at all, so ResultMaps is null rather
            // than empty.
            Assert.Null(print.ResultMaps);
            Assert.Equal("PrintReturn", print.NamedFunction.name);
            Assert.Null(map.Find("Missing"));
        }

        [Fact]
        public void TopicListLoadsCleansAndTakesTheApplicationName()
        {
            TopicListType topics = Load<TopicListType>("TP_Main.topics");
            // Items hold one element per topic, typed by its kind, in file order. Indexes 0 to 3
            // give the EZStep, interview, diagnostic and state topics.
            topics.Clean();

            Assert.Equal("Main", topics.name);
            Assert.Equal(4, topics.Items.Length);
            EZStepTopic wages = Assert.IsType<EZStepTopic>(topics.Items[0]);
            Assert.Equal("Income", wages.EntryPointMapID);
            Assert.Equal("W2", wages.EntryPointID);
            Assert.Equal(1, wages.Level);
            Assert.Equal("Deductions", Assert.IsType<InterviewTopic>(topics.Items[1]).EntryPointMapID);
            Assert.Equal("Income", Assert.IsType<DiagnosticTopic>(topics.Items[2]).EntryPointMapID);
            Assert.Equal("States", Assert.IsType<StateTopic>(topics.Items[3]).NestedTopicListID);

            // ReplaceApplicationName writes the given name into Description in place, giving
            // "Wages you enter in the program".
            wages.ReplaceApplicationName("the program");
            Assert.Equal("Wages you enter in the program", wages.Description);
        }

        [Fact]
        public void EasyStepStatusKeepsCurrentFormsetRunningStateAndLocations()
        {
            EZStepStatus status = Load<EZStepStatus>("EasyStepStatus.xml");

            Assert.Equal("CA", status.LastFormsetId);
            // Running flags are kept per formset, and a formset with no entry, NY here, reads as
            // not running.
            Assert.False(status.WasRunningEasyStep("FED"));
            Assert.True(status.WasRunningEasyStep("CA"));
            Assert.False(status.WasRunningEasyStep("NY"));
            Assert.Equal("Wages", status.FindState("CA").CurrentLocation.EntryId);

            status.SetRunningEasyStep(false, "CA");
            status.SetRunningEasyStep(true, "FED");
            // Switching to FED records it as the last formset. CurrentFormset still names CA as
            // its state after the round trip.
            status.SetCurrentFormsetId("FED", true);
            // UpdateLocation takes a map id and then an entry id; the map id is what comes back as
            // CurrentLocation.MapId.
            status.FederalStatus.UpdateLocation("Deductions", "Start");

            EZStepStatus saved = RoundTrip(status);
            Assert.Equal("FED", saved.LastFormsetId);
            Assert.Equal("CA", saved.CurrentFormset.State);
            Assert.False(saved.WasRunningEasyStep("CA"));
            Assert.True(saved.WasRunningEasyStep("FED"));
            Assert.Equal("Deductions", saved.FederalStatus.CurrentLocation.MapId);
            Assert.Equal(2, saved.StateStatus.Length);
        }

        [Fact]
        public void HistoryKeepsLocationsAndComparesThemByPlace()
        {
            HistoryList history = new HistoryList();
            // The last constructor argument is the dialog count, and the second item leaves it
            // out.
            history.HistoryItemsList.Add(new HistoryItem(new EZStepLocation("Income", "W2"), PersistenceType.File, "FED", 2));
            // kEPPS_Memory still counts as memory persistence.
            history.HistoryItemsList.Add(new HistoryItem(new EZStepLocation("CAIncome", "Wages"), PersistenceType.kEPPS_Memory, "CA"));

            HistoryList saved = RoundTrip(history);
            Assert.Equal(2, saved.HistoryItems.Length);
            Assert.Equal(2, saved.HistoryItems[0].dialogCount);
            Assert.Equal("CA", saved.HistoryItems[1].FormsetId);
            // Items compare and hash by location. The original and its round-tripped copy are
            // equal, while the two different locations are not.
            Assert.Equal(history.HistoryItems[0], saved.HistoryItems[0]);
            Assert.NotEqual(history.HistoryItems[0], saved.HistoryItems[1]);
            Assert.Equal(history.HistoryItems[0].GetHashCode(), saved.HistoryItems[0].GetHashCode());
            Assert.True(history.HistoryItems[0].HasFilePersistence);
            Assert.False(history.HistoryItems[0].HasMemoryPersistence);
            Assert.True(history.HistoryItems[1].HasMemoryPersistence);
        }

        [Fact]
        public void BookmarkBuildsContextUrlsParsesThemAndCompares()
        {
            InterviewBookmarkElement bookmark = new InterviewBookmarkElement();
            // Trace: "fed:Normal:wages" gives formset FED, topic WAGES and the Normal interview
            // type, marked as specified.
            bookmark.AbsoluteInterviewTopicUrlEntry = "fed:Normal:wages";
            bookmark.Context = new InterviewContextType
            {
                Form = new FormFieldElement { Identifier = "W2", IsMultiCopy = true, Copy = 2, CopySpecified = true },
                Field = new FormFieldElement { Identifier = "Box1" },
                FileCopy = 7,
                FileCopySpecified = true,
            };

            Assert.Equal("FED", bookmark.FormSetId);
            Assert.Equal("WAGES", bookmark.TopicId);
            Assert.Equal((int)InterviewTypes.Normal, bookmark.InterviewType);
            Assert.True(bookmark.InterviewTypeSpecified);
            Assert.True(bookmark.HasTemplateContext);
            // The three context URLs are built from the same parts. Template is formset, form and
            // field, "FED:W2.Box1". Copy adds the copy number in brackets, "FED:W2[2].Box1".
            // Absolute puts the file copy in place of the form, "FED:7.Box1".
            Assert.Equal("FED:W2.Box1", bookmark.TemplateContextUrlEntry);
            Assert.True(bookmark.HasCopyContext);
            Assert.Equal("FED:W2[2].Box1", bookmark.CopyContextUrlEntry);
            Assert.True(bookmark.HasAbsoluteContext);
            Assert.Equal("FED:7.Box1", bookmark.AbsoluteContextUrlEntry);

            InterviewBookmarkElement saved = RoundTrip(bookmark);
            // Equality and hash cover formset, topic and context, and they survive XML; changing
            // only the topic breaks equality.
            Assert.Equal(bookmark, saved);
            Assert.Equal(bookmark.GetHashCode(), saved.GetHashCode());
            saved.TopicId = "INTEREST";
            Assert.NotEqual(bookmark, saved);
        }

        [Fact]
        public void ScreenFileLoads()
        {
            Screens screens = Load<Screens>("Screens.xml");

            Assert.Equal(2, screens.Screen.Length);
            Screen screen = screens.Screen[0];
            Assert.Equal("W2Wages", screen.Id);
            Assert.True(screen.SuppressHistory);
            // FormDisplayState reads as Unspecified for this screen.
            Assert.Equal(ScreenFormDisplayState.Unspecified, screen.FormDisplayState);
            Assert.Equal(3, screen.FormContext.FieldIndex);
            Assert.Equal("Wages", screen.Title);
            Assert.Equal("From your W-2", screen.Subtitle);
            Assert.NotNull(screen.EngineButtons);
            Assert.Equal(4, screen.Grid.Cell.Length);

            Cell prompt = screen.Grid.Cell[0];
            Assert.Equal(CellHAlign.Right, prompt.HAlign);
            // Cell content is a typed Items array, and a text block holds runs, line breaks and
            // hyperlinks in document order.
            TextBlock text = Assert.IsType<TextBlock>(Assert.Single(prompt.Items));
            Assert.Equal("Box 1", Assert.IsType<Run>(text.Items[0]).Text);
            Assert.IsType<LineBreak>(text.Items[1]);
            Assert.Equal("help:w2", Assert.IsType<Hyperlink>(text.Items[2]).NavigateUri);

            TextBox box = Assert.IsType<TextBox>(Assert.Single(screen.Grid.Cell[1].Items));
            Assert.Equal("W2.Wages", box.Field);
            Assert.Equal(TextBoxType.Default, box.Type);
            RadioGroup group = Assert.IsType<RadioGroup>(Assert.Single(screen.Grid.Cell[2].Items));
            // Span is read from the cell, here covering two columns.
            Assert.Equal(2, screen.Grid.Cell[2].Span);
            Assert.Equal(RadioGroupOrientation.Vertical, group.Orientation);
            Assert.Equal(2, group.RadioButton.Length);
            BList list = Assert.IsType<BList>(Assert.Single(screen.Grid.Cell[3].Items));
            Assert.Equal(BListMarkerStyle.Decimal, list.MarkerStyle);
            Assert.Equal("First", Assert.IsType<Run>(list.ListItem[0].TextBlock.Items[0]).Text);

            // The second screen has no grid, so Grid is null rather than empty.
            Assert.Null(screens.Screen[1].Grid);
        }
    }
}
