namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Serializer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Turns the flow engine's JSON into the player's model.
    /// </summary>
    public interface IJsonSerializer
    {
        /// <summary>
        /// Reads json into the given model type; with a null type the JSON is returned loose,
        /// read by key.
        /// </summary>
        dynamic DeserializeInto(Type type, string json);

        /// <summary>
        /// Writes the pairs as one JSON object.
        /// </summary>
        string CreateJsonFromDictionary(Dictionary<string, string> dictionary);
    }
}
