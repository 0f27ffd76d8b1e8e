/*
 * Converts objects to JSON strings and back; PrefsDataService stores its objects through it.
 */
namespace Root
{
    public interface IJsonService
    {
        string ToJson(object obj);

        T FromJson<T>(string json);
    }
}
