/*
 * Implements IJsonService with Newtonsoft Json.NET default settings: objects serialize to JSON
 * strings and parse back into T.
 */
using Newtonsoft.Json;

namespace Root
{

    public class JsonDotNetModule : IJsonService
    {
        public JsonDotNetModule()
        {

        }

        public string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
