/*
 * Turns JSON into a typed object through Newtonsoft.Json's JsonConvert.
 */
using Newtonsoft.Json;

namespace Common
{
    public class JsonUtility
    {
        public static readonly JsonUtility Instance = new JsonUtility();

        public T JsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
