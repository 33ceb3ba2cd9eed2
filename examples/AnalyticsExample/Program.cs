/*
 * Registers one application and one session in the analytics database, queues one event for each
 * command-line argument after the first, and reads back the outbound payload. The first argument
 * chooses how that payload is settled: "sent" deletes its events, and anything else is parsed as
 * an HTTP status that the events are marked failed with. Without arguments the payload is only
 * printed.
 */
using System;
using System.Collections.Generic;
using Intuit.Analytics.Client.Internal.BusinessObjects;
using Intuit.Analytics.Client.Internal.Database;
using Intuit.Analytics.Client.Internal.Helper;

namespace AnalyticsExample
{
    /// <summary>
    /// Queues the events named on the command line for one application and session (the session
    /// carries the system profile), prints the upload payload, then settles it as an upload would:
    /// "sent" deletes the events, a number marks them failed with that HTTP status.
    /// Usage: AnalyticsExample.exe [sent|STATUS] event...
    /// </summary>
    internal static class Program
    {
        private class ConsoleLog : ILog
        {
            public void Info(string message) { Console.Error.WriteLine("info: " + message); }
            public void Debug(string message) { }
            public void Error(string message) { Console.Error.WriteLine("error: " + message); }
            public void Error(string message, Exception exception) { Console.Error.WriteLine("error: " + message + " " + exception.Message); }
        }

        private static void Main(string[] args)
        {
            // Set before any database call so its messages go to standard error.
            Logger.AppLogger = new ConsoleLog();
            DBHelper db = DBHelper.Instance();
            // Returns the row id, so runs with the same name and version reuse one application.
            int appId = db.InsertOrRetrieveApplication(new Application { name = "AnalyticsExample", version = "1.0" });
            // The session id is the machine name and the UTC day in yyyyMMdd form, so all runs on
            // one machine on one day give the same id.
            SessionInternal session = new SessionInternal
            {
                id = Environment.MachineName + "-" + DateTime.UtcNow.ToString("yyyyMMdd"),
                attributes = new Dictionary<string, object>(SystemProfileEvent.CollectSystemProfileAttributes(new Dictionary<string, object> { { "UserAgent", HttpUserAgent.Instance.Text } }))
            };
            int sessionId = db.InsertOrRetrieveSession(CommonHelper.ObjectToJson(session));
            // Starts at 1 because args[0] is the settle mode. With a single argument nothing new
            // is queued, but events left queued by earlier runs are still read.
            for (int i = 1; i < args.Length; i++)
            {
                db.InsertEvent(new EventTable
                {
                    AppId = appId,
                    SessionId = sessionId,
                    JSONData = CommonHelper.ObjectToJson(new Event { name = args[i], timestamp = DateTime.UtcNow.ToString("o") }),
                    CreatedTime = DateTime.UtcNow,
                    Status = EventStatus.QUEUED
                });
            }

            // Null when nothing is waiting to be sent.
            PayloadAndEvent payload = db.GetOutboundJSONData();
            if (payload == null)
            {
                Console.WriteLine("nothing queued");
                return;
            }
            Console.WriteLine(payload.payload);
            Console.WriteLine("events: " + string.Join(",", payload.eventIds));
            if (args.Length > 0 && args[0] == "sent")
            {
                db.DeleteEvents(payload.eventIds);
            }
            else if (args.Length > 0)
            {
                // A first argument that is not a number makes int.Parse throw FormatException
                // after the payload is printed.
                db.MarkErrorEvents(payload.eventIds, int.Parse(args[0]));
            }
        }
    }
}
