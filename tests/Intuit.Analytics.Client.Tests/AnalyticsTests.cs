/*
 * Checks the SQLite-backed event queue behind DBHelper, then the system profile and user agent
 * helpers. One helper serves the whole class on a Guid-named database file, and each test's
 * constructor restores the shared Config limits and drains the queue first. Queue inserts a QUEUED
 * row holding a serialized Event and returns its id. Requests turns a fetched batch's payload JSON
 * back into DataCaptureRequest objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Intuit.Analytics.Client.Internal.BusinessObjects;
using Intuit.Analytics.Client.Internal.Database;
using Intuit.Analytics.Client.Internal.Helper;
using Xunit;

namespace Intuit.Analytics.Client.Tests
{
    public class EventQueueTests
    {
        private static readonly DBHelper db = Open();

        private static DBHelper Open()
        {
            // The name is set before Instance() is called, and the Guid keeps each run on its own
            // file.
            DBHelper.SetAnalyticsDBFileName("analytics-tests-" + Guid.NewGuid().ToString("N") + ".sqlite");
            return DBHelper.Instance();
        }

        public EventQueueTests()
        {
            // Config is shared and one test lowers these limits, so every test restores them
            // first.
            Config.Instance().UploadLimit = 100;
            Config.Instance().ExpireAfterSeconds = 3600;
            Config.Instance().MaxEventsStored = 1000;
            // Start each test from an empty queue.
            for (PayloadAndEvent left = db.GetOutboundJSONData(); left != null; left = db.GetOutboundJSONData())
            {
                // Deleting each fetched batch is what ends the loop; rows that GetOutboundJSONData
                // does not return, such as ones marked as errors, stay behind.
                db.DeleteEvents(left.eventIds);
            }
        }

        /// <summary>
        /// created lets a test back-date a row; left null, it is the current UTC time.
        /// </summary>
        private static int Queue(int appId, int sessionId, string name, DateTime? created = null)
        {
            return db.InsertEvent(new EventTable
            {
                AppId = appId,
                SessionId = sessionId,
                JSONData = CommonHelper.ObjectToJson(new Event { name = name }),
                CreatedTime = created ?? DateTime.UtcNow,
                Status = EventStatus.QUEUED
            });
        }

        private static DataCaptureRequest[] Requests(PayloadAndEvent payload)
        {
            return new JavaScriptSerializer().Deserialize<DataCaptureRequest[]>(payload.payload);
        }

        [Fact]
        public void EventsOfAnApplicationAndSessionBuildOneRequestPerApplication()
        {
            int tax = db.InsertOrRetrieveApplication(new Application { name = "tax", version = "1" });
            int help = db.InsertOrRetrieveApplication(new Application { name = "help", version = "1" });
            // The same name and version give back the same id, as the same session JSON does
            // below.
            Assert.Equal(tax, db.InsertOrRetrieveApplication(new Application { name = "tax", version = "1" }));
            int morning = db.InsertOrRetrieveSession("{\"id\":\"morning\"}");
            int evening = db.InsertOrRetrieveSession("{\"id\":\"evening\"}");
            Assert.Equal(morning, db.InsertOrRetrieveSession("{\"id\":\"morning\"}"));

            int[] queued = { Queue(tax, morning, "open"), Queue(tax, morning, "save"), Queue(tax, evening, "print"), Queue(help, evening, "search") };

            PayloadAndEvent payload = db.GetOutboundJSONData();
            // Sorting both sides compares the set of ids, not the order of the batch.
            Assert.Equal(queued.OrderBy(i => i), payload.eventIds.OrderBy(i => i));
            DataCaptureRequest[] requests = Requests(payload);
            Assert.Equal(2, requests.Length);
            DataCaptureRequest taxRequest = requests.Single(r => r.application.name == "tax");
            Assert.Equal("1.0", taxRequest.data_version);
            // Example: tax holds open and save under morning and print under evening, so its
            // request has two sessions; help has one session with one event.
            Assert.Equal(new[] { "evening", "morning" }, taxRequest.data.Select(d => d.session.id).OrderBy(s => s));
            Assert.Equal(new[] { "open", "save" }, taxRequest.data.Single(d => d.session.id == "morning").events.Select(e => e.name).OrderBy(n => n));
            Assert.Equal("search", requests.Single(r => r.application.name == "help").data.Single().events.Single().name);
        }

        [Fact]
        public void SentEventsAreDeletedAndFailedOnesAreNotSentAgain()
        {
            int app = db.InsertOrRetrieveApplication(new Application { name = "tax", version = "2" });
            int session = db.InsertOrRetrieveSession("{\"id\":\"s\"}");
            int sent = Queue(app, session, "sent");
            int failed = Queue(app, session, "failed");

            db.DeleteEvents(new[] { sent });
            // After the delete and the error mark neither row is offered, so nothing is left to
            // upload; a new row below still goes out.
            db.MarkErrorEvents(new[] { failed }, 503);
            Assert.Null(db.GetOutboundJSONData());

            int next = Queue(app, session, "next");
            Assert.Equal(new[] { next }, db.GetOutboundJSONData().eventIds);
            // Failed events count against MaxEventsStored until they are deleted.
            db.DeleteEvents(new[] { failed });
        }

        [Fact]
        public void OldAndOverLimitEventsArePurgedAndTheUploadIsCapped()
        {
            int app = db.InsertOrRetrieveApplication(new Application { name = "tax", version = "3" });
            int session = db.InsertOrRetrieveSession("{\"id\":\"p\"}");
            // Two hours old is past the 3600-second expiry, so this row never comes back.
            Queue(app, session, "expired", DateTime.UtcNow.AddHours(-2));
            int oldest = Queue(app, session, "oldest", DateTime.UtcNow.AddMinutes(-3));
            int middle = Queue(app, session, "middle", DateTime.UtcNow.AddMinutes(-2));
            int newest = Queue(app, session, "newest", DateTime.UtcNow.AddMinutes(-1));
            // With MaxEventsStored 2, only middle and newest of the three unexpired rows may stay,
            // and UploadLimit 1 lets one of them into the batch.
            Config.Instance().MaxEventsStored = 2;
            Config.Instance().UploadLimit = 1;

            // The slot goes to the newest row, which stays queued because the batch is not
            // deleted.
            Assert.Equal(new[] { newest }, db.GetOutboundJSONData().eventIds);
            Config.Instance().UploadLimit = 10;
            // Oldest does not return with a larger cap, so it was purged rather than held back.
            Assert.Equal(new[] { middle, newest }, db.GetOutboundJSONData().eventIds.OrderBy(i => i));
        }
    }

    public class SystemProfileTests
    {
        [Fact]
        public void SystemProfileAttributesAreAddedToTheGivenDictionary()
        {
            IDictionary<string, object> attributes = new Dictionary<string, object> { { "given", "kept" } };
            // The given dictionary itself is filled and returned, keeping its own entries.
            IDictionary<string, object> profile = SystemProfileEvent.CollectSystemProfileAttributes(attributes);

            Assert.Same(attributes, profile);
            Assert.Equal("kept", profile["given"]);
            Assert.Equal(Environment.ProcessorCount.ToString(), profile["ProcessorCount"]);
            Assert.Equal(Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit", profile["OSArchitecture"]);
            Assert.False(string.IsNullOrEmpty((string)profile["OSEdition"]));
            Assert.True(profile.ContainsKey("FreeDiskSpaceInGB"));
            Assert.True(profile.ContainsKey("ComputerVendor"));
        }

        [Fact]
        public void UserAgentNamesLibraryProcessRuntimeAndOs()
        {
            string text = HttpUserAgent.Instance.Text;
            Assert.StartsWith("Intuit.Analytics.Client/", text);
            Assert.Contains(" .Net/" + Environment.Version + " ", text);
            // Parts of the agent string are joined by single spaces.
            Assert.DoesNotContain("  ", text);
        }
    }
}
