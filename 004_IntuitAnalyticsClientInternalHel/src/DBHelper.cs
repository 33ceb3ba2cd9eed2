/*
 * Keeps a local SQLite store of analytics applications, sessions and events, and builds upload
 * payloads from it. Instance() creates the single object and, on first use, the database file with
 * its four tables and a schema-version row. Callers get ids from InsertOrRetrieveApplication and
 * InsertOrRetrieveSession, then insert events that reference them. GetOutboundJSONData purges old
 * or excess events, groups queued events by application and then by session, and returns the JSON
 * together with the ids of the events it contains, so the caller can later delete those events or
 * mark them with an HTTP status. Every method opens its own connection, and the public methods
 * that change data lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Intuit.Analytics.Client.Internal.Database;
using Intuit.Analytics.Client.Internal.BusinessObjects;

namespace Intuit.Analytics.Client.Internal.Helper
{
    internal class DBHelper : IDBHelper
    {

        private static DBHelper instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// The database folder is an Intuit/Analytics subfolder of the user's roaming application
        /// data folder, joined with the platform's directory separator.
        /// </summary>
        private static readonly string SystemDBPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Intuit" + Path.DirectorySeparatorChar + "Analytics");
        /// <summary>
        /// This is static and can be changed, but AnalyticsDBPath captures it when an instance is
        /// built, so a change only reaches a DBHelper created afterwards.
        /// </summary>
        private static string dbFileName = "analytics.sqlite";
        private readonly string AnalyticsDBPath = Path.Combine(SystemDBPath, dbFileName);
        private static readonly string SCHEMA_VERSION = "SchemaVersion";
        private static readonly string SCHEMA_VERSION_VALUE = "1.0";



        private DBHelper()
        {
            AnalyticsDBPath = Path.Combine(SystemDBPath, dbFileName);
        }

        /// <summary>
        /// The lock makes sure that only one DBHelper is built and that CreateDatabase runs once
        /// for it before any caller gets the object.
        /// </summary>
        public static DBHelper Instance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new DBHelper();
                    instance.CreateDatabase();
                }
                return instance;
            }
        }

        
        /// <summary>
        /// The file's existence alone decides the path: a missing file gets a new folder, the
        /// tables and a schema row, while an existing file is assumed to hold all the tables
        /// already.
        /// </summary>
        private void CreateDatabase()
        {
            Logger.Info(string.Format("Data schema version: {0}", SCHEMA_VERSION_VALUE));
            lock (this)
            {
                if (!File.Exists(AnalyticsDBPath))
                {
                    // if the database does not exist yet, create the needed directory
                    if (!Directory.Exists(SystemDBPath))
                    {
                        Directory.CreateDirectory(SystemDBPath);
                    }
                    // create the database and tables and use the new connection
                    using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
                    {
                        // create tables
                        db.CreateTable<MetaDataTable>();
                        db.CreateTable<AppTable>();
                        db.CreateTable<SessionTable>();
                        db.CreateTable<EventTable>();

                        //Store the Schema Version
                        MetaDataTable metaDataTable = new MetaDataTable() { Name = SCHEMA_VERSION, Value = SCHEMA_VERSION_VALUE };
                        // This row is what GetSchemaVersion reads back on every later startup
                        // against the same file.
                        db.Insert(metaDataTable);
                    }
                }
                else
                {
                    // if the database already exist, fetch the schema version and log it if it differs.
                    string oldSchemaVersion = GetSchemaVersion();
                    // A mismatch is only logged; no table is changed or migrated.
                    if(!oldSchemaVersion.Equals(SCHEMA_VERSION_VALUE))
                    {
                        Logger.Info(string.Format("Different stored schema: {0}", oldSchemaVersion));
                    }
                }
            }
        }


        /// <summary>
        /// Returns the value of the first metadata row named SchemaVersion. If there is no such row
        /// it throws, and the exception propagates out through CreateDatabase and Instance().
        /// </summary>
        private string GetSchemaVersion()
        {
            using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
            {
                MetaDataTable dataTable = db.Table<MetaDataTable>().Where(x => x.Name.Equals(SCHEMA_VERSION)).FirstOrDefault();
                if (dataTable != null)
                {
                    return dataTable.Value;
                }
                else
                {
                    throw new Exception("Data schema version is not found in local cache.");
                }
            }
        }


        /// <summary>
        /// The insert runs inside a transaction, and the id is read from the object afterwards
        /// because Insert fills in the generated EventId.
        /// </summary>
        public int InsertEvent(EventTable eventTable)
        {
            lock (this)
            {
                using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
                {
                    // Return the insert Id which is EventId here
                    int eventId = 0;
                    db.RunInTransaction(delegate()
                      {
                          db.Insert(eventTable);
                          eventId = eventTable.EventId;
                      });
                    return eventId;
                }
            }
        }
        /// <summary>
        /// A null or empty array returns without opening the database. Ids that match no row are
        /// ignored.
        /// </summary>
        public void DeleteEvents(int[] eventIds)
        {
            if (eventIds == null || eventIds.Length == 0)
            {
                return;
            }

            lock (this)
            {
                using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
                {
                    var deleteEvents = db.Table<EventTable>().Where(a => eventIds.Contains(a.EventId));
                    // Need to delete individually for the sql lite implementattion. It does not support the where in clause here.
                    foreach (var deleteEvent in deleteEvents)
                    {
                        db.Delete(deleteEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Runs entirely under the instance lock: it purges, reads the grouped events, then builds
        /// one DataCaptureRequest per application, each holding one Data entry per distinct
        /// session. Example: app A has e1 (session s1), e2 (s2) and e3 (s1), giving one request
        /// with s1:[e1,e3] and s2:[e2]; its ids are added to the result in payload order. It
        /// returns null when no queued events remain after the purge.
        /// </summary>
        public PayloadAndEvent GetOutboundJSONData()
        {
           
            lock (this)
            {
                Logger.Info(string.Format("Before purging events!"));
                // Purging first keeps expired or surplus events out of the payload.
                PurgeEvents();
                
                IDictionary<AppTable, List<EventTable>> appEventData = GetAppEventData();
                if(appEventData == null || appEventData.Count == 0)
                {
                    return null;
                }
                

                // There is one slot per application key, filled in the same order as the keys are
                // enumerated.
                DataCaptureRequest[] requests = new DataCaptureRequest[appEventData.Count];
                int[] eventIds = null;
                List<int> sentEventIds = new List<int>();
                
                PayloadAndEvent payloadAndEvent = new PayloadAndEvent();

                int payload_Index = 0;
                foreach (AppTable app in appEventData.Keys)
                {
                    DataCaptureRequest request = new DataCaptureRequest();
                    request.data_version = Config.Instance().DataVersion;
                    requests[payload_Index] = request;

                    Application application = CommonHelper.JsonToObject<Application>(app.JSONData);
                    request.application = application;

                    List<EventTable> eventTableList = null;
                    appEventData.TryGetValue(app, out eventTableList);

                    if (eventTableList != null && eventTableList.Count > 0)
                    {
                        // Create Dictonary sessionid and list of Event objects
                        IDictionary<string, List<EventTable>> sessionEventData = new Dictionary<string, List<EventTable>>();
                        foreach(EventTable eventTable in eventTableList)
                        {
                            // Events are grouped by the session's JSON text rather than by its id,
                            // so two session rows with identical JSON end up in one Data entry.
                            string sessionJson = GetSessionData(eventTable.SessionId);

                            List<EventTable> eventList = null;
                            if (sessionEventData.ContainsKey(sessionJson))
                            {
                                sessionEventData.TryGetValue(sessionJson, out eventList);
                                if (eventList != null)
                                {
                                    eventList.Add(eventTable);
                                }
                            }
                            else
                            {
                                eventList = new List<EventTable>();
                                eventList.Add(eventTable);
                                sessionEventData.Add(sessionJson, eventList);
                            }
                        }

                        // Each event of this application lands in exactly one session group, so j
                        // fills this array completely.
                        eventIds = new int[eventTableList.Count];

                        Data[] all_Data = new Data[sessionEventData.Count];
                        int all_data_index = 0;
                        int j = 0;
                        foreach (string sessionJson in sessionEventData.Keys)
                        {
                            all_Data[all_data_index] = new Data();
                            all_Data[all_data_index].session = CommonHelper.JsonToObject<SessionInternal>(sessionJson);

                            List<EventTable> eventTables = null;
                            sessionEventData.TryGetValue(sessionJson, out eventTables);
                            if (eventTables != null)
                            {
                                List<Event> eventList = new List<Event>();
                                foreach (EventTable eventTable in eventTables)
                                {
                                    eventList.Add(CommonHelper.JsonToObject<Event>(eventTable.JSONData));
                                    eventIds[j] = eventTable.EventId;
                                    j++;
                                }
                                all_Data[all_data_index].events = eventList.ToArray();
                            }

                            all_data_index++;
                        }

                        request.data = all_Data;
                        // The ids accumulate across all applications and are returned so the
                        // caller can delete or mark exactly the events it sent.
                        sentEventIds.AddRange(eventIds);
                    }
                    
                    payload_Index++;
                }

                String payload = string.Empty;
                if (requests != null && requests.Length > 0)
                {
                    payload = CommonHelper.ObjectToJson<DataCaptureRequest[]>(requests);
                }
                payloadAndEvent.payload = payload;
                payloadAndEvent.eventIds = sentEventIds.ToArray();
                return payloadAndEvent;
            }
        }

        /// <summary>
        /// Serializes the application and compares the result, ignoring case, against every stored
        /// app JSON. It returns the matching AppId or inserts a new row and returns that id. The
        /// scan and the insert share one transaction.
        /// </summary>
        public int InsertOrRetrieveApplication(Application application)
        {
            lock (this)
            {
                using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
                {
                    int appId = -1;

                    // Run in Transaction for below two statement which can avoid race condition without manual lock
                    db.RunInTransaction(() =>
                    {
                        var result = db.Table<AppTable>();
                        bool foundMatchingJSON = false;

                        // Loop through to find if there is any applications have the same JSON format
                        foreach (AppTable appTable in result)
                        {
                            if (appTable.JSONData.Equals(CommonHelper.ObjectToJson<Application>(application), System.StringComparison.OrdinalIgnoreCase))
                            {
                                appId = appTable.AppId;
                                foundMatchingJSON = true;
                                break;
                            }
                        }
                        if (!foundMatchingJSON)
                        {
                            AppTable newAppTable = new AppTable { JSONData = CommonHelper.ObjectToJson<Application>(application) };
                            db.Insert(newAppTable);
                            appId = newAppTable.AppId;
                        }
                    });

                    return appId;
                }
            }
        }
        /// <summary>
        /// Returns the stored JSON for the session id, or null if there is no such row. It takes no
        /// lock itself and is called from inside GetOutboundJSONData's lock.
        /// </summary>
        private string GetSessionData(int sessionId)
        {
            using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
            {
                SessionTable sessionTable = db.Table<SessionTable>().Where(x => x.SessionId == sessionId).FirstOrDefault();
                if (sessionTable != null)
                {
                    return sessionTable.JSONData;
                }
                return null;
            }
        }
        /// <summary>
        /// Unlike applications, sessions match on exact, case-sensitive JSON. The scan runs outside
        /// the transaction, but the whole method holds the instance lock.
        /// </summary>
        public int InsertOrRetrieveSession(string value)
        {
            lock (this)
            {
                using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
                {
                    var result = db.Table<SessionTable>();
                    foreach (SessionTable sessionTable in result)
                    {
                        if (sessionTable.JSONData.Equals(value))
                        {
                            return sessionTable.SessionId;
                        }
                    }

                    int sessionId = -1;
                    // Run in Transaction for below two statement which can avoid race condition without manual lock
                    db.RunInTransaction(() =>
                    {
                        SessionTable sesssionTable = new SessionTable { JSONData = value };
                        db.Insert(sesssionTable);
                        sessionId = sesssionTable.SessionId;
                    });

                    return sessionId;
                }
            }
        }
        /// <summary>
        /// Writes every row of all four tables to the Info log for diagnostics. It takes no lock,
        /// and any exception is logged rather than rethrown.
        /// </summary>
        public void PrintDBContents()
        {
            using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
            {
                try
                {
                    // Print meta table info
                    Logger.Info(string.Format("MetaData table content: "));
                    var metadataTable = db.Table<MetaDataTable>();
                    Logger.Info("Metadata props count: " + metadataTable.Count());
                    foreach (MetaDataTable metaData in metadataTable)
                    {
                        Logger.Info(string.Format("prop: {0} = {1}", metaData.Name, metaData.Value));
                    }

                    // Print app table info
                    Logger.Info(string.Format("App table content: "));
                    var appTable = db.Table<AppTable>();
                    Logger.Info("App table count: " + appTable.Count());
                    foreach (AppTable item in appTable)
                    {
                        Logger.Info("App table contents are: " + item.AppId + @":" + item.JSONData);
                    }


                    // Print event table info
                    Logger.Info(string.Format("Event table content: "));
                    var eventTable = db.Table<EventTable>();
                    if (eventTable.Count() == 0)
                    {
                        Logger.Info("No data in the event table!");
                    }
                    foreach (EventTable item in eventTable)
                    {
                        Logger.Info("Event table contents are: " + item.EventId + @":" + item.AppId + @":" + item.JSONData + @":" + item.CreatedTime);
                    }

                    // Print session table info
                    Logger.Info(string.Format("Session table content: "));
                    var sessionTable = db.Table<SessionTable>();
                    if (sessionTable.Count() == 0)
                    {
                        Logger.Info("No data in the session table!");
                    }
                    else
                    {
                        foreach (SessionTable item in sessionTable)
                        {
                            Logger.Info("Session table contents are: " + item.SessionId + @":" + item.JSONData);
                        }
                    }

                }
                catch (Exception e)
                {
                    Logger.Info("Error printing records " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Returns queued events grouped by their application row, or null when none are queued.
        /// Each event runs its own AppTable query, which yields a separate object each time, so
        /// whether events of one app share a key depends on how AppTable defines equality.
        /// </summary>
        private IDictionary<AppTable, List<EventTable>> GetAppEventData()
        {
            using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
            {
                // Only rows whose Status is QUEUED are read, which leaves out events marked with
                // an HTTP status. The newest are taken first; for example, with UploadLimit 100
                // and 250 queued, the 100 most recent are taken and the older 150 wait.
                var queuedEventTable = db.Table<EventTable>().Where(b => b.Status.Equals(EventStatus.QUEUED)).OrderByDescending(a => a.CreatedTime).Take(Config.Instance().UploadLimit);
                if (queuedEventTable == null || queuedEventTable.Count() == 0)
                {
                    // If queued events are null, there is no point continuing with the rest of the logic. Return immediately
                    Logger.Info(string.Format("Retrieving events - No event from the cache is found"));
                    return null;
                }

                // Create a dictionary app tables to List<EventTable>
                IDictionary<AppTable, List<EventTable>> appEventData = new Dictionary<AppTable, List<EventTable>>();

                foreach (EventTable eventTable in queuedEventTable)
                {
                    AppTable appTable = (from app in db.Table<AppTable>() where app.AppId == eventTable.AppId select app).SingleOrDefault();

                    List<EventTable> eventList = null;
                    if (appEventData.ContainsKey(appTable))
                    {
                        appEventData.TryGetValue(appTable, out eventList);
                        if (eventList != null)
                        {
                            eventList.Add(eventTable);
                        }
                    }
                    else
                    {
                        eventList = new List<EventTable>();
                        eventList.Add(eventTable);
                        appEventData.Add(appTable, eventList);
                    }
                }
                return appEventData;
            }
        }




        /// <summary>
        /// Runs two passes. First, when ExpireAfterSeconds is positive, it deletes queued events
        /// older than that age; for example, 86400 removes those created more than 24 hours ago.
        /// Then it deletes the oldest rows of any status until the count is at most
        /// MaxEventsStored; for example, 1200 rows with a limit of 1000 removes the 200 oldest.
        /// </summary>
        private void PurgeEvents()
        {
            using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
            {
                // Calculate time of eviction
                int ageLimitSec = Config.Instance().ExpireAfterSeconds;

                if (ageLimitSec > 0)
                {
                    // The cutoff is taken in UTC, so CreatedTime must be stored in UTC for the age
                    // test to hold.
                    DateTime evictAfter = DateTime.UtcNow.AddSeconds(-ageLimitSec);

                    var expiredEvents = db.Table<EventTable>().Where(a => a.CreatedTime < evictAfter && a.Status.Equals(EventStatus.QUEUED));
                    // Need to delete individually for the sql lite implementattion. It does not support the where in clause here.
                    foreach (var expierdEvent in expiredEvents)
                    {
                        db.Delete(expierdEvent);
                    }
                }
                // Evict if event count limit has been exceeded too
                int evictCount = db.Table<EventTable>().Count() - Config.Instance().MaxEventsStored;
                if (evictCount > 0)
                {
                    var oldEvents = db.Table<EventTable>().OrderBy(a => a.CreatedTime).Take(evictCount);
                    
                    foreach (var expierdEvent in oldEvents)
                    {
                        db.Delete(expierdEvent);
                    }

                }
            }
        }




        /// <summary>
        /// Replaces Status with the status code as text, for example 500 becomes "500". This takes
        /// the events out of the QUEUED selection, so they are not sent again and the age purge
        /// skips them, but the count purge can still remove them.
        /// </summary>
        public void MarkErrorEvents(int[] eventIds, int httpStatus)
        {
            if (eventIds == null || eventIds.Length == 0)
            {
                return;
            }

            lock (this)
            {
                using (var db = new SQLite.SQLiteConnection(AnalyticsDBPath))
                {
                    var errorEvents = db.Table<EventTable>().Where(a => eventIds.Contains(a.EventId));

                    foreach (var errorEvent in errorEvents)
                    {
                        errorEvent.Status = httpStatus.ToString();
                        db.Update(errorEvent);

                    }
                }
            }
        }

        // For Unit test connectivity
        internal static void SetAnalyticsDBFileName(string fileName)
        {
            // Because Instance() keeps the first object it creates, this only has an effect if it
            // is called before the first Instance() call.
            dbFileName = fileName;
        }
    }
}
