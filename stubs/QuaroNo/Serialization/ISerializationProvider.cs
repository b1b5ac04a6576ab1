// Stands in for the missing QuaroNo core library: the serializer contract that QuaroNo.Serialization.Json implements.
using System;
using System.IO;

namespace QuaroNo.Serialization
{
    public interface ISerializationProvider
    {
        /// <summary>
        /// The media type of what it writes, sent with each request.
        /// </summary>
        string ContentType { get; }

        object Deserialize(Stream inputStream, Type targetType);

        void Serialize<T>(Stream destinationStream, T input);
    }
}
