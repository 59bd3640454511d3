/*
 * Converts objects to and from JSON text with DataContractJsonSerializer. Serialize lets
 * exceptions through, while SerializeSafe and Deserialize swallow them and return "" or
 * default(T).
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PRIRONOR.Cloud.Common
{
    public class JsonUtil
    {
        public static string Serialize(object o)
        {
            string json = "";
            using (var memSt = new MemoryStream())
            {
                // The serializer is built from the runtime type, so a null argument throws before
                // anything is written.
                var ds = new DataContractJsonSerializer(o.GetType());
                ds.WriteObject(memSt, o);
                memSt.Position = 0;
                json = new StreamReader(memSt).ReadToEnd();
            }
            return json;
        }

        public static string SerializeSafe(object o)
        {
            string json = "";
            try
            {
                json = Serialize(o);
            }
            catch { }
            return json;
        }

        public static T Deserialize<T>(string jsonString)
        {
            T obj = default(T);
            try
            {
                // The text is passed as UTF-16 bytes; any failure yields default(T), which cannot
                // be told apart from a JSON null.
                using (var memSt = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
                {
                    DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(T));
                    obj = (T)ds.ReadObject(memSt);
                }
            }
            catch (Exception)
            {
            }
            return obj;
        }
    }
}
