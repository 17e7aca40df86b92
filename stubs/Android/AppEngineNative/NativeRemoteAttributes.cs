// Stand-in for the remote attributes of the phone's native app-engine library.
// Rule: the attributes are the JSON object in the file "remote_attributes.json" in Application.persistentDataPath,
// read at every call. A string value is answered as it is; a number, boolean, array or object as its compact JSON
// text ("5", "true", "[3,2]"). An absent key, a JSON null, a missing file or a file that is not a JSON object
// answer null (no remote attributes).
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace AndroidStandIns
{
    public class NativeRemoteAttributes
    {
        public const string FileName = "remote_attributes.json";

        public string getStringValue(string key)
        {
            JObject attributes = Read();
            JToken value;
            if (attributes == null || !attributes.TryGetValue(key, out value) || value.Type == JTokenType.Null)
            {
                return null;
            }
            return value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
        }

        private static JObject Read()
        {
            string path = Path.Combine(Application.persistentDataPath, FileName);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(path))))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    return JToken.ReadFrom(reader) as JObject;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
