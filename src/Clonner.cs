/*
 * Deep-copies an object by binary serializing it to memory and reading it back; every type it
 * reaches must be serializable.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Clonner
{
    public static T DeepClone<T>(T obj)
    {
        using (var ms = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(ms, obj);
            ms.Position = 0;

            return (T)formatter.Deserialize(ms);
        }
    }
}
