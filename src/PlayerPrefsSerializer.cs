/*
 * Converts serializable objects to base64 text and back with one shared BinaryFormatter; Save and
 * Load keep the text in PlayerPrefs under a key, and Encode and Decode return or take the string.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerPrefsSerializer
{
    public static BinaryFormatter bf = new BinaryFormatter();

    // serializes object and saves to PlayerPrefs by any key
    public static void Save(string prefKey, object serializableObject)
    {
        MemoryStream memoryStream = new MemoryStream();
        bf.Serialize(memoryStream, serializableObject);
        // Base64 turns the bytes into a string that PlayerPrefs can store.
        string base64 = System.Convert.ToBase64String(memoryStream.ToArray());
        PlayerPrefs.SetString(prefKey, base64);
    }

    // Load and deserialize to provided type by prefKey
    public static T Load<T>(string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey))
        {
            // A missing key gives default(T): null for reference types, 0 for numbers.
            return default(T);
        }

        string base64 = PlayerPrefs.GetString(prefKey);
        MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(base64));

        // The cast throws if the stored object is not a T, and FromBase64String throws on text
        // that is not valid base64.
        T returnValue = (T)bf.Deserialize(memoryStream);
        return returnValue;
    }

    // Serializes object and returns base64 string
    public static string Encode(object serializableObject)
    {
        MemoryStream memoryStream = new MemoryStream();
        bf.Serialize(memoryStream, serializableObject);
        string base64 = System.Convert.ToBase64String(memoryStream.ToArray());
        return base64;
    }

    // Deserializes base64 string and return object
    public static T Decode<T>(string serialized)
    {
        MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(serialized));

        T returnValue = (T)bf.Deserialize(memoryStream);
        return returnValue;
    }
}
