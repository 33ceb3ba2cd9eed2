/*
 * Builds a fixed-shape error payload and serializes it with Json.NET, using the lowercase property
 * names as JSON keys. For example, BuildErrorJson("bus", "timeout") gives
 * {"code":500,"content":{"status":"failed","data":"timeout","source":"bus"}}.
 */
using Newtonsoft.Json;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public class ErrorJsonResponse
    {
        public int code { get; set; }
        public Content content { get; set; }

        public string BuildErrorJson(string source, string message)
        {
            code = 500;
            content = new Content();
            content.status = "failed";
            content.data = message;
            content.source = source;
            return JsonConvert.SerializeObject(this);
        }
    }

    public class Content
    {
        public string status { get; set; }
        public string data { get; set; }
        public string source { get; set; }
    }
}
