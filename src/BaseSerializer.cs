using UnityEngine;

/// <summary>
/// Converts a model of type T to and from text; T must be a class with a parameterless constructor.
/// </summary>
public abstract class BaseSerializer<T> where T : class, new()
{
    /// <summary>
    /// Serialize an instance into string 
    /// </summary>
    /// <param name="unit">instance to serialize</param>
    /// <returns>string after serialized</returns>
    public abstract string Serialize(T unit);

    /// <summary>
    /// Deserialize a string into an instance 
    /// </summary>
    /// <param name="str">string to deserialized</param>
    /// <returns>instance after deserialized</returns>
    public abstract T Deserialize(string str);
}
