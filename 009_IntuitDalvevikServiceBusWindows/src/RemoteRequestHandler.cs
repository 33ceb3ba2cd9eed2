/*
 * Sends bus GET and POST requests to a remote HTTP endpoint through HttpWebRequest and returns the
 * response body, decoded with the configured encoding (UTF-8 unless another is given). The headers
 * argument is a JSON object string that AddHeadersToRequest copies onto each request, and both
 * sync methods build their target address with ConstructUrl. The async methods wrap the sync ones
 * and pass the body to ManagedServiceBus.invokeResponseHandler under the caller's handler id.
 * Exceptions in syncGET and syncPOST are traced and turned into the bus's error JSON rather than
 * propagated.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Intuit.Dalvevik.ServiceBusInterop;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Cache;
using System.Diagnostics;
using Intuit.Dalvevik.ServiceBusWindows.Exceptions;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    public class RemoteRequestHandler : RequestHandlerBase
    {
        /// <summary>
        /// The same encoding turns POST content into bytes and decodes every response body, so a
        /// charset that differs from the server's garbles text in both directions.
        /// </summary>
        Encoding encoding;
        string urlEndpoint { get; set; }

        public RemoteRequestHandler(string urlEndpoint) : this(urlEndpoint, Encoding.UTF8)
        { }

        public RemoteRequestHandler(string urlEndpoint, Encoding encoding)
        {
            this.urlEndpoint = urlEndpoint;
            this.encoding = encoding;
        }

        /// <summary>
        /// Any failure, including HTTP error statuses surfaced as WebException, is traced and
        /// answered with the bus's error JSON, whose source is the endpoint.
        /// </summary>
        public override string syncGET(string headers, string resource)
        {
            HttpWebResponse response = null;
            HttpWebRequest request = null;

            try
            {
                request = (HttpWebRequest)WebRequest.Create(new Uri(ConstructUrl(urlEndpoint, resource)));
                request.Method = "GET";
                // If headers is not a JSON object, or deserializes to null, this step throws, and
                // the general catch below turns that into error JSON.
                AddHeadersToRequest(request, headers);

                response = (HttpWebResponse)request.GetResponse();

                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    var replies = reader.ReadToEnd();
                    reader.Close();
                    return replies;
                }
            }
            catch (WebException exc)
            {
                Trace.Write(exc);
                // The error response is closed without being read so that its connection is
                // released.
                if (exc.Response != null) exc.Response.Close();
                return new ErrorJsonResponse().BuildErrorJson(urlEndpoint, exc.Message);
            }
            catch (Exception exc)
            {
                Trace.Write(exc);
                return new ErrorJsonResponse().BuildErrorJson(urlEndpoint, exc.Message);
            }
        }

        public override string syncPOST(string headers, string resource, string content)
        {
            HttpWebResponse response = null;
            HttpWebRequest request = null;

            try
            {
                // Unlike GET, resource here is a JSON object whose "path" value chooses the URL
                // path. A resource of "null" deserializes to null, which leaves the path empty, so
                // the POST goes to the endpoint root.
                var parameters = JsonConvert.DeserializeObject<Dictionary<string, object>>(resource);
                var path = "";
                if (parameters != null)
                {
                    // A missing "path" key throws, which ends up as the error JSON result.
                    path = parameters["path"].ToString();
                    // Guarantees a leading slash: {"path":"items"} becomes "/items".
                    if (!path.StartsWith("/"))
                    {
                        path = "/" + path;
                    }
                }

                request = (HttpWebRequest)WebRequest.Create(new Uri(ConstructUrl(urlEndpoint, path)));
                request.Method = "POST";
                AddHeadersToRequest(request, headers);

                // ContentLength is set from the encoded byte count, not the string length, so
                // multibyte characters are counted correctly. It is set after AddHeadersToRequest,
                // so it overrides any Content-Length header, and it is set before
                // GetRequestStream, which HttpWebRequest requires. Null content throws here and
                // comes back as error JSON.
                byte[] buffer = encoding.GetBytes(content);
                request.ContentLength = buffer.Length;
                Stream reqStream = request.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();

                response = (HttpWebResponse)request.GetResponse();

                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    var replies = reader.ReadToEnd();
                    reader.Close();
                    return replies;
                }
            }
            catch (WebException exc)
            {
                Trace.Write(exc);
                if (exc.Response != null) exc.Response.Close();
                return new ErrorJsonResponse().BuildErrorJson(urlEndpoint, exc.Message);
            }
            catch (Exception exc)
            {
                Trace.Write(exc);
                return new ErrorJsonResponse().BuildErrorJson(urlEndpoint, exc.Message);
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread and then hands the result, possibly the error
        /// JSON, to the registered handler.
        /// </summary>
        public override void asyncGET(string headers, string resource, string responseHandler)
        {
            var response = syncGET(headers, resource);
            ManagedServiceBus.invokeResponseHandler(responseHandler, response);
        }

        public override void asyncPOST(string headers, string resource, string content, string responseHandler)
        {
            // Works like asyncGET: the caller blocks for the whole POST, and the bool returned by
            // invokeResponseHandler is discarded.
            var response = syncPOST(headers, resource, content);
            ManagedServiceBus.invokeResponseHandler(responseHandler, response);
        }

        private string ConstructUrl(string uri, string resource)
        {
            string url = uri + resource;

            // append protocol, if url doesn't have one
            if (!uri.ToLower().StartsWith("http"))
            {
                url = "http://" + uri + "/" + resource;
            }

            return url;
        }

        private void AddHeadersToRequest(HttpWebRequest req, string headers)
        {
            // Values are copied with ToString, so JSON numbers and booleans become text.
            Dictionary<string, object> headersMap = JsonConvert.DeserializeObject<Dictionary<string, object>>(headers);
            foreach (var header in headersMap.Keys)
            {
                // Matching is case-sensitive. The four named headers are restricted in
                // HttpWebRequest and must go through their properties. Any other restricted name,
                // including a lowercase "content-type", reaches the default branch, throws
                // ArgumentException, and ends up as error JSON.
                switch (header)
                {
                    case "Accept":
                        req.Accept = headersMap[header].ToString();
                        break;
                    case "Connection":
                        req.Connection = headersMap[header].ToString();
                        break;
                    case "Content-Length":
                        // A non-numeric value throws FormatException here. For POST, the value is
                        // later replaced by the real body length.
                        req.ContentLength = Int64.Parse(headersMap[header].ToString());
                        break;
                    case "Content-Type":
                        req.ContentType = headersMap[header].ToString();
                        break;
                    default:
                        req.Headers[header] = headersMap[header].ToString();
                        break;
                }
            }
        }

        public override void asyncDELETE(string headers, string resource, string responseHandler)
        {
            throw new NotImplementedException();
        }

        public override void asyncPUT(string headers, string resource, string content, string responseHandler)
        {
            throw new NotImplementedException();
        }

        public override string syncDELETE(string headers, string resource)
        {
            throw new NotImplementedException();
        }

        public override string syncPUT(string headers, string resource, string content)
        {
            throw new NotImplementedException();
        }
    }
}
