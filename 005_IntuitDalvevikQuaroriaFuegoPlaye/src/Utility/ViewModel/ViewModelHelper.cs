/*
 * Reads per-item values for view models out of broadcast event arguments: a nullable visibility
 * flag from applicability events, and updated text from callback events carrying JSON. Both
 * methods match entries against the given ID and return a default (null or empty string) when the
 * args have another type or nothing matches.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility.ViewModel
{
    public static class ViewModelHelper
    {
        /// <summary>
        /// Returns the first matching item's value; null tells callers that no ruling was broadcast
        /// for this ID.
        /// </summary>
        public static bool? GetVisibilityOnBrodcast(string ID, EventArgs args)
        {
            var eventArgs = args as ApplicabilityEventArgs;
            if (eventArgs != null)
            {
                foreach (var applicableItem in eventArgs.ApplicableItems)
                {
                    if (applicableItem.Key == ID)
                    {
                        return applicableItem.Value;
                    }
                }
            }

            return null;
        }

        public static string GetUpdatedText(string ID, EventArgs args)
        {
            string result = string.Empty;
            var eventArgs = args as CallbackEventArgs;
            if (eventArgs != null)
            {
                IJsonSerializer jsonSerializer = Ioc.Resolve<IJsonSerializer>();
                dynamic channelEventMessageBundleJson = jsonSerializer.DeserializeInto(null, eventArgs.Parameter);

                // The "data" field is itself a JSON string, so it is parsed a second time below.
                if (channelEventMessageBundleJson != null && channelEventMessageBundleJson["data"] != null && !string.IsNullOrEmpty(channelEventMessageBundleJson["data"].Value))
                {
                    var data = channelEventMessageBundleJson["data"].Value;
                    var obj = jsonSerializer.DeserializeInto(null, data);

                    if (obj != null)
                    {
                        // For example, data {"title":{"value":"Hi"}} with ID "title" yields "Hi";
                        // members without a "value" field are skipped.
                        foreach (dynamic item in obj)
                        {
                            if (item.Name == ID && item.Value["value"] != null)
                            {
                                return item.Value["value"].ToString();
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
