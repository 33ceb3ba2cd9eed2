/*
 * Builds a map from item name to boolean out of the properties of the top-level "applicability"
 * member in a SetDataValueResult's JSON content.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Utility
{
    public partial class JSONHelper
    {
        public static Dictionary<string,bool> GetApplicableItems(ref SetDataValueResult value)
        {
            IJsonSerializer serializer = Ioc.Resolve<IJsonSerializer>();
            // A null deserialization result skips the loop, so the caller gets an empty
            // dictionary.
            dynamic res = serializer.DeserializeInto(null, value.Content);
            Dictionary<string, bool> list = new Dictionary<string, bool>();
            if (res != null)
            {
                foreach (var child in res)
                {
                    if (child.Name == "applicability")
                    {
                        foreach (var t1 in child.Value.Children())
                        {
                            bool b = new bool();
                            if (t1 != null)
                            {
                                // Values that are not boolean text are silently dropped, e.g.
                                // {"applicability":{"a":true,"b":"x"}} yields only a=true.
                                if (bool.TryParse(t1.Value.ToString(), out b))
                                {
                                    // The indexer overwrites, so a repeated name keeps its last
                                    // value.
                                    list[t1.Name] = b; 
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }
    }
}
