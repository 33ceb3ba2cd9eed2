using Intuit.Analytics.Client.Internal.BusinessObjects;
using Intuit.Analytics.Client.Internal.Database;

namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// The local event queue.
    /// </summary>
    internal interface IDBHelper
    {
        int InsertOrRetrieveApplication(Application application);

        int InsertOrRetrieveSession(string value);

        int InsertEvent(EventTable eventTable);

        PayloadAndEvent GetOutboundJSONData();

        void DeleteEvents(int[] eventIds);

        /// <summary>
        /// The HTTP status goes with the whole array, so all the ids in one call are marked under
        /// one status.
        /// </summary>
        void MarkErrorEvents(int[] eventIds, int httpStatus);

        void PrintDBContents();
    }
}
