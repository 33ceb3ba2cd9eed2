/*
 * Holds the Status text of events still waiting for upload; error-marked events carry HTTP codes
 * instead.
 */
namespace Intuit.Analytics.Client.Internal.Helper
{
    internal class EventStatus
    {
        public static readonly string QUEUED = "QUEUED";
      
    }
}
