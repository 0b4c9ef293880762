using System.IO;
using System.Runtime.Serialization;

namespace Common.Utilities
{
    public static class DeepCloneExtension
    {
        /// <summary>
        /// Copies a [Serializable] object graph, private fields included, through
        /// DataContractSerializer, the serializer the save files use.
        /// </summary>
        public static object DeepClone(this object source)
        {
            var serializer = new DataContractSerializer(source.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, source);
                stream.Position = 0;
                return serializer.ReadObject(stream);
            }
        }
    }
}
