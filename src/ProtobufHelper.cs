/*
 * Converts objects to and from protobuf bytes through in-memory streams, using protobuf-net's
 * default type model.
 */
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

public static class ProtobufHelper
{
    public static byte[] SerializeObject(object value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            RuntimeTypeModel.Default.Serialize(stream, value);
            // ToArray copies the written bytes, so the result stays valid after the stream is
            // disposed.
            return stream.ToArray();
        }
    }

    public static T DeserializeObject<T>(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return Serializer.Deserialize<T>(stream);
        }
    }
}
