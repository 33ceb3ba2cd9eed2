/*
 * Checks small rules of the interview and outline types without loading any files. Entry point
 * cleaning, map id trimming, EasyStep status defaults, bookmark URL parsing, context URLs and the
 * equality of form fields and contexts are each driven by building objects in code and reading
 * their properties back.
 */
using Intuit.Dalvevik.Quaroria.Service.Interview;
using Intuit.Dalvevik.Quaroria.Service.Outline;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.Service.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData(InterviewScope.kEPTS_Always, InterviewScope.Always)]
        [InlineData(InterviewScope.kEPTS_Transitory, InterviewScope.Transitory)]
        [InlineData(InterviewScope.Always, InterviewScope.Always)]
        [InlineData(InterviewScope.Transitory, InterviewScope.Transitory)]
        public void InterviewCleanKeepsOldAndNewScopes(InterviewScope scope, InterviewScope expected)
        {
            // Clean maps the kEPTS_ prefixed scopes to Always and Transitory and leaves scopes
            // already in the new form alone. Persistence stays as set, and both flags are derived
            // from it.
            InterviewEntryPoint entry = new InterviewEntryPoint { InterviewTopicScope = scope, Persistence = PersistenceType.Memory };
            entry.Clean();
            Assert.Equal(expected, entry.InterviewTopicScope);
            Assert.Equal(PersistenceType.Memory, entry.Persistence);
            Assert.True(entry.MemoryPersistence);
            Assert.False(entry.FilePersistence);
        }

        /// <summary>
        /// Trace: "easystep\\EP_Income.entrypoints" loses the folder, the EP_ prefix and the last
        /// extension, giving "Income". Only the last extension goes, so "EP_Income.xml.entrypoints"
        /// keeps ".xml". Null passes through, as does a name with nothing to trim.
        /// </summary>
        [Theory]
        [InlineData(null, null)]
        [InlineData("x", "x")]
        [InlineData("easystep\\EP_Income.entrypoints", "Income")]
        [InlineData("EP_Income.xml", "Income")]
        [InlineData("EP_Income.xml.entrypoints", "Income.xml")]
        [InlineData("Income", "Income")]
        public void MapIdsLoseTheirPathPrefixAndSuffix(string mapId, string expected)
        {
            Assert.Equal(expected, OutlineReaderHelper.CleanMapId(mapId));
        }

        [Fact]
        public void EasyStepStatusWithoutDataAnswersDefaults()
        {
            Assert.Null(new EZStepStatus().LastFormsetId);
            // With no saved data, FED reads as running and no state entry exists, so
            // FindState("CA") is null even after the running flag changes.
            EZStepStatus status = new EZStepStatus(true);
            Assert.Null(status.LastFormsetId);
            Assert.True(status.WasRunningEasyStep("FED"));
            status.SetRunningEasyStep(false, "FED");
            Assert.Null(status.FindState("CA"));

            // Setting the current formset records it as the last one without filling in a federal
            // formset.
            status.SetCurrentFormsetId("CA", false);
            Assert.Equal("CA", status.LastFormsetId);
            Assert.Null(status.CurrentFormset.Federal);
        }

        [Fact]
        public void BookmarkUrlThatDoesNotParseLeavesTheTypeUnset()
        {
            InterviewBookmarkElement bookmark = new InterviewBookmarkElement();
            // The URL splits on colons into formset, interview type and topic, with formset and
            // topic uppercased. An unknown type name leaves InterviewTypeSpecified false and
            // InterviewType at 0.
            bookmark.AbsoluteInterviewTopicUrlEntry = "fed:NoSuchType:wages";
            Assert.Equal("FED", bookmark.FormSetId);
            Assert.Equal("WAGES", bookmark.TopicId);
            Assert.False(bookmark.InterviewTypeSpecified);
            Assert.False(bookmark.IsInterviewTypeMappingNeeded);
            Assert.Equal(0, bookmark.InterviewType);

            InterviewBookmarkElement shortUrl = new InterviewBookmarkElement();
            // A two-part URL sets no topic, and the getter still hands back the text as it was
            // given.
            shortUrl.AbsoluteInterviewTopicUrlEntry = "fed:wages";
            Assert.Null(shortUrl.TopicId);
            Assert.Equal("fed:wages", shortUrl.AbsoluteInterviewTopicUrlEntry);
        }

        [Fact]
        public void BookmarkWithoutContextOrCopiesHasNoContextUrls()
        {
            InterviewBookmarkElement bookmark = new InterviewBookmarkElement { FormSetId = "FED", TopicId = "WAGES" };
            Assert.False(bookmark.HasTemplateContext);
            Assert.Null(bookmark.TemplateContextUrlEntry);
            Assert.Null(bookmark.CopyContextUrlEntry);
            Assert.Null(bookmark.AbsoluteContextUrlEntry);

            // A form alone makes a template context. With no copy number or file copy, the copy
            // URL falls back to the form's template address "FED:W2".
            bookmark.Context = new InterviewContextType { Form = new FormFieldElement { Identifier = "W2" } };
            Assert.True(bookmark.HasTemplateContext);
            Assert.False(bookmark.HasCopyContext);
            Assert.False(bookmark.HasAbsoluteContext);
            Assert.Equal("FED:W2", bookmark.CopyContextUrlEntry);
        }

        [Fact]
        public void FormFieldsCompareCopiesOnlyWhenMultiCopy()
        {
            // The copy numbers differ, but they count only once IsMultiCopy is set on both
            // elements.
            FormFieldElement single = new FormFieldElement { Identifier = "W2", Copy = 1, CopySpecified = true };
            FormFieldElement singleOther = new FormFieldElement { Identifier = "W2", Copy = 2, CopySpecified = true };
            Assert.Equal(single, singleOther);

            single.IsMultiCopy = singleOther.IsMultiCopy = true;
            Assert.NotEqual(single, singleOther);

            // ParentTopic takes part in equality from either side.
            FormFieldElement topic = new FormFieldElement { Identifier = "W2", ParentTopic = "WAGES" };
            Assert.NotEqual(topic, new FormFieldElement { Identifier = "W2" });
            Assert.NotEqual(new FormFieldElement { Identifier = "W2" }, topic);

            InterviewContextType first = new InterviewContextType { Form = single, FileCopy = 4, FileCopySpecified = true };
            InterviewContextType second = new InterviewContextType { Form = singleOther, FileCopy = 4, FileCopySpecified = true };
            Assert.Equal(first, second);
            // FileCopy is part of context equality.
            second.FileCopy = 5;
            Assert.NotEqual(first, second);
        }
    }
}
