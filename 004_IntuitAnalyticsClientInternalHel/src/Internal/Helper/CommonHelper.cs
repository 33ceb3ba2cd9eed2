/*
 * Converts the business objects to and from JSON with JavaScriptSerializer, creating a fresh
 * serializer on every call so no serializer state is shared.
 */
using System.Web.Script.Serialization;

namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// JSON conversion of the business objects.
    /// </summary>
    internal static class CommonHelper
    {
        public static T JsonToObject<T>(string json)
        {
            return new JavaScriptSerializer().Deserialize<T>(json);
        }

        public static string ObjectToJson<T>(T value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }
    }
}
