using System.Runtime.Serialization;
using UnityEngine;

namespace Serialization
{
    /// <summary>
    /// Class for handling the serializing and deserializing of JSON
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Serialize an object
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <returns>The serialized JSON string</returns>
        public static string Serialize(object obj)
        {
            // Defaults to compact output with no indentation.
            return Serialize(obj, false);
        }

        /// <summary>
        /// Serialize an object, with the option to make the json neat
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <param name="niceifyJson">Make the serialized object easily human readable</param>
        /// <returns>The serialized JSON string</returns>
        public static string Serialize(object obj, bool niceifyJson)
        {
            // The OnSerialize hook runs before ToJson, so any fields it prepares are included in
            // the output.
            if (obj is ISerializable)
            {
                (obj as ISerializable).OnSerialize();
            }

            // niceifyJson is passed as JsonUtility's prettyPrint flag.
            return JsonUtility.ToJson(obj, niceifyJson);
        }

        /// <summary>
        /// Deserialize the given json string into an object of the specified type
        /// </summary>
        /// <param name="json">The JSON to deserialize</param>
        /// <typeparam name="T">The type to deserialize the json string into</typeparam>
        /// <returns>The new object of the specified type</returns>
        public static T Deserialize<T>(string json)
        {
            // OnDeserialize runs only after JsonUtility has filled in the fields, so the hook sees
            // the loaded values.
            T value = JsonUtility.FromJson<T>(json);

            if (value is ISerializable)
            {
                (value as ISerializable).OnDeserialize();
            }

            return value;
        }

        /// <summary>
        /// Writes the json to the object passed in
        /// </summary>
        /// <param name="json">The JSON to overwrite the specified object with</param>
        /// <param name="objectToOverwrite">The object being overwritten</param>
        public static void Overwrite(string json, object objectToOverwrite)
        {
            // The existing instance is filled in place rather than replaced. It then gets the same
            // OnDeserialize hook as Deserialize, so both load paths end in the same state.
            JsonUtility.FromJsonOverwrite(json, objectToOverwrite);

            if (objectToOverwrite is ISerializable)
            {
                (objectToOverwrite as ISerializable).OnDeserialize();
            }
        }
    }
}
