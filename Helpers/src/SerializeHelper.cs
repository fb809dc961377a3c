/*
 * Saves an object to a file as DataContract XML and reads it back. The writer picks the serializer
 * from the object's runtime type and the reader from the type argument T, so a file must be read
 * with the same type it was written with.
 */
namespace Helpers
{
    using System.IO;
    using System.Runtime.Serialization;

    public class SerializeHelper
    {
        public static void BinarySerialize(string filename, object obj)
        {

            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                // obj.GetType() means a null obj throws here. The file has already been created
                // and truncated by then.
                DataContractSerializer formatter = new DataContractSerializer(obj.GetType());
                formatter.WriteObject(fs, obj);
                fs.Close();
            }
        }

        public static T BinaryDeserialize<T>(string filename)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                DataContractSerializer formatter = new DataContractSerializer(typeof(T));

                T obj = (T)formatter.ReadObject(fs);

                fs.Close();

                return obj;
            }
        }
    }
}
