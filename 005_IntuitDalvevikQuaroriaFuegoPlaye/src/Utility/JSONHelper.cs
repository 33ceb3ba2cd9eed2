/*
 * Turns a JSON response into a `"data":` fragment. The text is parsed with the serializer from
 * Ioc: a "success" status with non-empty data yields the fragment, while any other status yields
 * an empty string. Otherwise, the raw text is sliced by hand.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Services;


namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public partial class JSONHelper
    {
        public static string GetData(string dataJson)
        {
            if (!string.IsNullOrEmpty(dataJson))
            {
                var serializer = Ioc.Resolve<Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer.IJsonSerializer>();

                dynamic p = serializer.DeserializeInto(null, dataJson);

                if (p != null)
                {
                    if ((string)p["status"] == "success")
                    {
                        if (p["data"] != null)
                        {
                            var data = p["data"].ToString();
                            // An empty object gives "" rather than "data":{}.
                            if (data != "{}")
                                return "\"data\":" + data;
                            else
                                return "";
                        }
                    }
                    else
                        return "";
                }

                // Reached when parsing gives null, or when a success response has null data.
                int dataPos = dataJson.IndexOf("\"data\"");
                // Keeps everything from the "data" key onward and drops the final character. For
                // example, {"a":1,"data":2} becomes "data":2. If the key is missing (-1) or sits
                // at index 0, the input is returned unchanged.
                if (dataPos > 0)
                {
                    dataJson = dataJson.Remove(0, dataPos);
                    dataJson = dataJson.Remove(dataJson.Length - 1, 1);
                }
                return dataJson;
            }
            else
                return "";
        }
    }
}
